/*
 * Lets the user search a local XML list of goods and service identifiers and pick one, returning
 * its ID and Vat through public fields. On load, a worker thread reads AllStuffId.xml from the
 * application folder into xmlDoc. The search then queries xmlDoc with XPath for FirstTable nodes
 * whose DescriptionOfID contains every typed word. The download button fetches a zip from the
 * address in the stuffid_url setting, extracts it over the application folder, and reloads the
 * list by calling Window_Loaded again. Search stays disabled until a load succeeds.
 */
using MahApps.Metro.IconPacks;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using SymeNia.MainPages;

namespace SymeNia.UtilityPages
{
    /// <summary>
    /// Interaction logic for winStuffSearch.xaml
    /// </summary>
    public partial class winStuffSearch : Window
    {
        /// <summary>
        /// Both are filled on double-click just before the window closes, so a caller reads them
        /// after it closes. They stay empty if the user exits without choosing.
        /// </summary>
        public string TaxIdValue = "";
        public string TaxValue = "";

        /// <summary>
        /// The document is filled by the load thread and read by the search and double-click
        /// handlers.
        /// </summary>
        System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();

        public winStuffSearch()
        {
            InitializeComponent();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            lblPleaseWait.Visibility = Visibility.Visible;
            prgbarDownload.Visibility = Visibility.Hidden;
            btnSearch.IsEnabled = false;

            // The worker is a background thread, so it does not keep the process alive. Every UI
            // update goes through Dispatcher.Invoke because the controls belong to the UI thread.
            Thread thread = new Thread(() =>
            {
                string xmlPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AllStuffId.xml");

                if (File.Exists(xmlPath))
                {
                    try
                    {
                        xmlDoc.Load(xmlPath);

                        // "//FirstTable" selects every FirstTable element at any depth, and the
                        // node list is bound directly as the grid's rows.
                        var allNodes = xmlDoc.SelectNodes("//FirstTable");
                        Dispatcher.Invoke(() =>
                        {
                            datagridStuffId.ItemsSource = allNodes;
                            lblPleaseWait.Visibility = Visibility.Hidden;
                            btnSearch.IsEnabled = true;
                        });
                    }
                    catch (Exception ex)
                    {
                        Dispatcher.Invoke(() =>
                        {
                            lblPleaseWait.Visibility = Visibility.Hidden;
                            new winMessageDialog(false, "خطا", "نمایش اطلاعات با خطا مواجه شد" + Environment.NewLine + ex.Message, "error").ShowDialog();
                        });
                    }
                }
                else
                {
                    Dispatcher.Invoke(() =>
                    {
                        lblPleaseWait.Visibility = Visibility.Hidden;
                        new winMessageDialog(false, "عدم وجود اطلاعات", "اطلاعات شناسه های کالا و خدمت در دسترس نیست" + Environment.NewLine + "لطفا روی دکمه دانلود بروزرسانی اطلاعات شناسه یکتا کلیک کنید", "warning").ShowDialog();
                    });
                }
            });

            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }


        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            lblPleaseWait.Visibility = Visibility.Visible;
            btnSearch.IsEnabled = false;

            Thread thread = new Thread(() =>
            {
                // The whole search body is dispatched to the UI thread, so the query runs there
                // while the worker waits. The finally block re-enables search even after an error
                // or empty input.
                Dispatcher.Invoke(() =>
                {
                    try
                    {
                        // Words are split on spaces with blanks dropped, so "  pipe  steel " gives
                        // two keywords. No keywords clears the grid.
                        string[] keywords = txtFilter.Text.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (keywords.Length == 0)
                        {
                            datagridStuffId.ItemsSource = null;
                            return;
                        }

                        // For "pipe steel" this builds contains(DescriptionOfID, 'pipe') and
                        // contains(DescriptionOfID, 'steel'), so a node must contain every word.
                        // XPath contains is case-sensitive.
                        string conditions = string.Join(" and ", keywords.Select(k => $"contains(DescriptionOfID, {ToXPathLiteral(k)})"));
                        var filteredNodes = xmlDoc.SelectNodes($"//FirstTable[{conditions}]");

                        datagridStuffId.ItemsSource = filteredNodes;
                    }
                    catch (Exception ex)
                    {
                        new winMessageDialog(false, "خطا", "نمایش اطلاعات با خطا مواجه شد" + Environment.NewLine + ex.Message, "error").ShowDialog();
                    }
                    finally
                    {
                        lblPleaseWait.Visibility = Visibility.Hidden;
                        btnSearch.IsEnabled = true;
                    }
                });
            });

            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Quotes a word as an XPath string literal, which has no escape sequence. A word with no
        /// single quote is wrapped in single quotes; one with a single quote but no double quote is
        /// wrapped in double quotes; otherwise a concat is built. For a'b"c, the Replace gives a',
        /// "'", 'b"c, so the result is concat('a', "'", 'b"c').
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            if (!value.Contains("'"))
                return "'" + value + "'";
            if (!value.Contains("\""))
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "', \"'\", '") + "')";
        }

        private void datagridStuffId_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (datagridStuffId.SelectedItem != null)
                {
                    // Rows are XmlNode objects from SelectNodes, so ID and Vat are read as child
                    // elements of the row.
                    var row = (System.Xml.XmlNode)datagridStuffId.SelectedItem;

                    TaxIdValue = row.SelectSingleNode("ID").InnerText;
                    TaxValue = row.SelectSingleNode("Vat").InnerText;

                    this.Close();
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(false, "خطا", "انتخاب اطلاعات با خطا مواجه شد" + Environment.NewLine + ex.Message, "error").ShowDialog();
            }
        }

        private void datagridStuffId_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Cancelling every edit keeps the grid read-only.
            e.Cancel = true;
        }

        private async void btnDownloadXml_Click(object sender, RoutedEventArgs e)
        {
            // This checks only that some network interface is up, not that the server is
            // reachable.
            if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
            {
                new winMessageDialog(false, "خطا", "سیستم شما به اینترنت متصل نیست" + Environment.NewLine + "جهت دانلود بروزرسانی سیستم خود را به اینترنت متصل کنید", "error").ShowDialog();
                return;
            }

            btnDownloadXml.IsEnabled = false;
            btnSearch.IsEnabled = false;

            lblPleaseWait.Visibility = Visibility.Visible;
            prgbarDownload.Visibility = Visibility.Visible;
            datagridStuffId.IsEnabled = false;

            using (var client = new System.Net.WebClient())
            {
                prgbarDownload.Value = 0;

                client.DownloadProgressChanged += (s, ee) =>
                {
                    prgbarDownload.IsIndeterminate = ee.TotalBytesToReceive <= 0; // no content length: size unknown
                    if (prgbarDownload.IsIndeterminate) return;
                    // For example, 512 of 2048 bytes gives 25.
                    double percent = (double)ee.BytesReceived / ee.TotalBytesToReceive * 100;
                    prgbarDownload.Value = percent;
                };

                string appPath = AppDomain.CurrentDomain.BaseDirectory;
                string zipPath = System.IO.Path.Combine(appPath, "AllStuffId.zip");

                string url = "https://downloads.example/app/AllStuffId.zip";
                using (var unitOfWork = new UnitOfWork("Maindb"))
                {
                    // The stored setting replaces the built-in address when its row exists and its
                    // Value is not null.
                    url = unitOfWork.ApplicationSettingRepository.GetByKey("stuffid_url")?.Value ?? url;
                }

                try
                {
                    await client.DownloadFileTaskAsync(url, zipPath);

                    if (File.Exists(zipPath))
                    {
                        using (var zip = Ionic.Zip.ZipFile.Read(zipPath))
                        {
                            foreach (var entry in zip)
                            {
                                // Existing files with the same names, including AllStuffId.xml,
                                // are overwritten without a prompt.
                                entry.Extract(appPath, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    new winMessageDialog(false, "خطا", "دریافت فایل شناسه کالا و خدمات با خطا مواجه شد" + Environment.NewLine + ex.Message, "error").ShowDialog();
                }
                
                // This runs after success or failure: it restores the controls and clears the
                // grid. Window_Loaded then reloads from whatever XML is now on disk, warning if
                // there is none.
                datagridStuffId.IsEnabled = true;
                datagridStuffId.ItemsSource = null;
                btnDownloadXml.IsEnabled = true;
                btnSearch.IsEnabled = true;
                prgbarDownload.Visibility = Visibility.Hidden;
                lblPleaseWait.Visibility = Visibility.Hidden;
                Window_Loaded(sender, e);
            }
        }
    }
}
