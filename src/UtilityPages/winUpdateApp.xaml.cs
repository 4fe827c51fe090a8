/*
 * Downloads an update package from UrlDownload into the application folder as UpdateFile.zip and
 * shows progress as a bar and a percent label. On success it starts Updater.exe from the same
 * folder and shuts the application down. A failed download re-enables the button and shows the
 * error without closing.
 */
using MahApps.Metro.IconPacks;
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace SymeNia.UtilityPages
{
    /// <summary>
    /// Interaction logic for winUpdateApp.xaml
    /// </summary>
    public partial class winUpdateApp : Window
    {
        /// <summary>
        /// The opener must set this before the update button is clicked; it is used exactly as
        /// given.
        /// </summary>
        public string UrlDownload = "";

        public winUpdateApp()
        {
            InitializeComponent();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        private void Client_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            prgbarDownload.Value = e.ProgressPercentage;
        }

        private void Client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            prgbarDownload.Value = 100;
        }

        private async void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            btnUpdate.IsEnabled = false;

            using (var client = new WebClient())
            {
                prgbarDownload.Value = 0;

                client.DownloadProgressChanged += (s, ee) =>
                {
                    // A missing content length reports zero or less here, so the bar switches to
                    // indeterminate and the percent label is left unchanged.
                    prgbarDownload.IsIndeterminate = ee.TotalBytesToReceive <= 0; // no content length: size unknown
                    if (prgbarDownload.IsIndeterminate) return;
                    double percent = (double)ee.BytesReceived / ee.TotalBytesToReceive * 100;
                    prgbarDownload.Value = percent;
                    // percent.ToString("#.##") gives "37.5" for 37.5 and an empty string for 0, so
                    // the label can read just "% " at the start.
                    lblPercent.Text = "% " + percent.ToString("#.##");
                };
                
                string appPath = AppDomain.CurrentDomain.BaseDirectory;
                string zipPath = System.IO.Path.Combine(appPath, "UpdateFile.zip");
                
                try
                {
                    // Awaiting keeps the window responsive. The catch handles network or file
                    // write errors and returns before the updater starts.
                    await client.DownloadFileTaskAsync(UrlDownload, zipPath);
                }
                catch (Exception ex)
                {
                    btnUpdate.IsEnabled = true;
                    new MainPages.winMessageDialog(false, "خطا", "دریافت فایل بروزرسانی با خطا مواجه شد" + Environment.NewLine + ex.Message, "error").ShowDialog();
                    return;
                }
                
                btnUpdate.IsEnabled = true;

                // Shutdown runs right after Process.Start returns, without waiting for Updater.exe
                // to finish.
                System.Diagnostics.Process.Start(System.IO.Path.Combine(appPath, "Updater.exe"));
                Application.Current.Shutdown();
            }
        }
    }
}
