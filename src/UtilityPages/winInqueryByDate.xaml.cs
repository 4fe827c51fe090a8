/*
 * Refreshes the stored status of invoices created on one Persian-calendar day, using the tax API's
 * inquiry results for that day. The form starts on today's date. On OK it builds the date in two
 * forms, one compact form for the API and one slash-separated form for the database, and validates
 * it. It then fetches the inquiries, resets that day's invoices, applies a status code for each
 * inquiry reference, and reloads the invoice page.
 */
using SymeNia.MainPages;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TaxCollectData.Library.Business;

namespace SymeNia.UtilityPages
{
    /// <summary>
    /// Interaction logic for winInqueryByDate.xaml
    /// </summary>
    public partial class winInqueryByDate : Window
    {
        public winInqueryByDate()
        {
            InitializeComponent();
            //نمایش تاریخ جاری
            DateTime dateM = DateTime.Now;
            // Today's date is converted to the Persian calendar because the form's fields and the
            // database dates use it.
            PersianCalendar pc = new PersianCalendar();
            int shYear = pc.GetYear(dateM);
            int shMonth = pc.GetMonth(dateM);
            int shDay = pc.GetDayOfMonth(dateM);

            txtDay.Text = shDay.ToString();
            // The month is chosen by its value, while btnOk_Click reads it back from the selected
            // item's Tag.
            cbxMonth.SelectedValue = shMonth.ToString();
            txtYear.Text = shYear.ToString();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        //شروع بروزرسانی صورتحساب های ارسالی بر اساس تاریخ
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var month = int.Parse(((ComboBoxItem)cbxMonth.SelectedItem).Tag.ToString());
                // The year is padded to 4 digits and the month and day to 2, with no separators,
                // so a day of 5 becomes "05". The same value is sent as both start and end, which
                // limits the inquiry to that single day.
                var dateInquiry = int.Parse(txtYear.Text).ToString("0000") + month.ToString("00") + int.Parse(txtDay.Text).ToString("00");

                // The same parts joined with slashes match the date format stored on invoices.
                var dateForSearchInDatabase = int.Parse(txtYear.Text).ToString("0000") + "/" + month.ToString("00") + "/" + int.Parse(txtDay.Text).ToString("00");
                List<TaxCollectData.Library.Dto.Content.InquiryResultModel> listOfInquiry = null;
                // Invalid calendar dates are rejected before any API call or database write.
                if(!Utilities.IsDatePersia(int.Parse(txtYear.Text).ToString("0000") + "/" + month.ToString("00") + "/" + int.Parse(txtDay.Text).ToString("00")))
                {
                    new winMessageDialog(false, "خطا", "تاریخ وارد شده نامعتبر است لطفا دوباره سعی کنید", "error").ShowDialog();
                    return;
                }

                try
                {
                    // An API failure gets its own message and returns before the database is
                    // touched.
                    listOfInquiry = TaxApiService.Instance.TaxApis.InquiryByTimeRange(dateInquiry, dateInquiry);
                }
                catch (Exception ex)              
                {
                    new winMessageDialog(false, "خطا", "عدم پاسخ سامانه" + Environment.NewLine + ex.Message, "error").ShowDialog();
                    return;
                }

                using (UnitOfWork uw = new UnitOfWork(Models.AppSetting.DbName))
                {
                    var invoicesOfDate = uw.InvoiceRepository.GetByDateIjad(dateForSearchInDatabase);
                    // If no invoices come back for the date, nothing is updated, but the window
                    // still closes.
                    if (invoicesOfDate != null)
                    {
                        //لغو آماده جهت بروز رسانی اطلاعات وضعیت صورتحساب ها
                        uw.InvoiceRepository.UpdateStatusToOk(dateForSearchInDatabase);

                        //شروع بروز رسانی وضعیت صورتحساب های هر استعلام
                        foreach (var item in listOfInquiry)
                        {
                            // FAILED and NOT_FOUND both map to 1, PENDING to 0 and SUCCESS to 2.
                            // Any other status leaves the reference as the reset set it.
                            switch (item.Status)
                            {
                                case "FAILED":
                                    uw.InvoiceRepository.UpdateStatusByReference(item.ReferenceNumber, 1);
                                    break;
                                case "PENDING":
                                    uw.InvoiceRepository.UpdateStatusByReference(item.ReferenceNumber, 0);
                                    break;
                                case "NOT_FOUND":
                                    uw.InvoiceRepository.UpdateStatusByReference(item.ReferenceNumber, 1);
                                    break;
                                case "SUCCESS":
                                    uw.InvoiceRepository.UpdateStatusByReference(item.ReferenceNumber, 2);
                                    break;
                            }
                        }
                        var mainPage = (MainWindow)Application.Current.MainWindow;
                        mainPage.frmMain.NavigationService.Navigate(null);
                        mainPage.frmMain.NavigationService.Navigate(new usercontrolInvoice());
                    }
                }              
                Close();
            }
            catch(Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                new winMessageDialog(false, "خطا", "تاریخ و زمان وارد شده نامعتبر است لطفا دوباره سعی کنید", "error").ShowDialog();
            }
            catch (Exception ex)
            {
                new winMessageDialog(false, "خطا", "بروزرسانی وضعیت صورتحساب ها با خطا مواجه شد" + Environment.NewLine + ex.Message, "error").ShowDialog();
            }

        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }
    }
}
