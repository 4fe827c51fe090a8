/*
 * Shows a small toast window whose background color depends on the message kind. When it loads, it
 * places itself at the right edge and steps up above other visible toasts so they stack instead of
 * overlapping. A timer then advances a progress bar and closes the window when the bar reaches 40.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace SymeNia.UtilityPages
{
    /// <summary>
    /// Interaction logic for winNotification.xaml
    /// </summary>
    public partial class winNotification : Window
    {
        public winNotification(string message , string kindMessage)
        {
            InitializeComponent();

            txtMessage.Text = message;
            //تغییر رنگ پس زمینه پنجره نمایش دهنده پیام اخطار
            if (kindMessage == "success")
            {
                borderMain.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#23c552"));
            }
            if (kindMessage == "info")
            {
                borderMain.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#274996"));
            }
            if (kindMessage == "warning")
            {
                borderMain.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F28718"));
            }
            if (kindMessage == "error")
            {
                borderMain.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FA3E3E"));
            }
        }

        //باز کردن پنجره اخطار از پایین صفحه نمایش
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Opacity = 0.9;
            WindowStartupLocation = WindowStartupLocation.Manual;
            // The window lines up with the right edge of the work area and starts just below its
            // bottom.
            Left = SystemParameters.WorkArea.Width - this.Width;
            Top = SystemParameters.WorkArea.Height;
            
            // Each visible notification window found, which may include this one, raises this
            // window by one window height, so newer toasts appear above older ones.
            foreach (Window wnd in Application.Current.Windows)
            {
                if (wnd.GetType() == typeof(winNotification) && wnd.IsVisible)
                {
                    Top -= this.Height;
                }
            }

            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(0.1);
            timer.Tick += Timer_Tick;
            timer.Start();
            // The timer is stopped when the window closes, so no tick runs against a closed
            // window.
            Closed += (s, a) => timer.Stop();
        }

        //شمارش زمان فاصله، بسته شدن پنجره اخطار
        private void Timer_Tick(object sender, EventArgs e)
        {
            // Each tick every 0.1 seconds adds 1 to the bar; starting from 0, it reaches 40 after
            // about 4 seconds and the window closes.
            if (prgTime.Value < 40)
            {
                prgTime.Value += 1;
            }
            else
                this.Close();
        }
    }
}
