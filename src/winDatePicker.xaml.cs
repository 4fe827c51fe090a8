/*
 * A dialog for picking a Persian-calendar date and time that writes the result into a text box on
 * another open window. The caller names that window and text box as strings. OK checks the date
 * with Utilities.IsDatePersia, finds the window by Name and the box by FindName, writes the text
 * there and closes.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SymeNia.MainPages;

namespace SymeNia
{
    /// <summary>
    /// winDatePicker.xaml
    /// </summary>
    public partial class winDatePicker : Window
    {
        /// <summary>
        /// The window Name and TextBox name passed to the constructor, which btnOk_Click uses to
        /// find where to write the result.
        /// </summary>
        private string fromwindow;
        private string fromtextbox;


        public winDatePicker(string win, string textbox, DateTime date)
        {
            InitializeComponent();
            fromwindow = win;
            fromtextbox = textbox;
            DateTime now = DateTime.Now;
            // A year under 1000, as in default(DateTime), means no date was given, so the fields
            // start at the current date and time.
            if (date.Year < 1000)
            {
                date = now;
            }
            var p = new PersianCalendar();
            int year = p.GetYear(date);
            int month = p.GetMonth(date);
            int day = p.GetDayOfMonth(date);
            txtDay.Text = day.ToString();
            cbxMonth.SelectedValue = month.ToString();
            txtYear.Text = year.ToString();
            txtTime.Text = date.ToString("HH:mm");
        }
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int month = int.Parse(((ComboBoxItem)cbxMonth.SelectedItem).Tag.ToString());
                // The time is used as typed and ":02" is appended as the seconds; only the date
                // part is validated below.
                string date = int.Parse(txtYear.Text).ToString("0000") + "/" + month.ToString("00") + "/" + int.Parse(txtDay.Text).ToString("00") + " " + txtTime.Text + ":02";
                if (!SymeNia.Utilities.IsDatePersia(int.Parse(txtYear.Text).ToString("0000") + "/" + month.ToString("00") + "/" + int.Parse(txtDay.Text).ToString("00")))
                {
                    var w = new winMessageDialog(false, "خطا", "تاریخ وارد شده نامعتبر است لطفا دوباره سعی کنید", "error");
                    w.ShowDialog();
                    return;
                }
                // If no window has that Name, or it has no TextBox with that name, nothing is
                // written but the dialog still closes.
                var win = (from Window w in Application.Current.Windows where w.Name == fromwindow select w).FirstOrDefault();
                if (win != null)
                {
                    var txtbx = win.FindName(fromtextbox) as TextBox;
                    if (txtbx != null) txtbx.Text = date;
                }
                Close();
            }
            catch (Exception)
            {
                // Reached when the year or day is not a number, or when no month item is selected.
                var w = new winMessageDialog(false, "خطا", "تاریخ و زمان وارد شده نامعتبر است لطفا دوباره سعی کنید", "error");
                w.ShowDialog();
                return;
            }
        }
    }
}
