/*
 * Collects a mobile number and serial, posts them with a device identifier to a licensing
 * endpoint, and on a successful reply whose product type is "taxpayer" creates keys, writes a
 * one-year license, leaves demo mode and stores a store flag in the settings table. The
 * constructor pre-fills both text boxes from a license file in the application folder when one
 * loads. The activate click checks the input, disables both buttons, awaits the request and
 * re-enables the buttons whatever happens. Response handling sets DialogResult, so a caller using
 * ShowDialog learns whether activation succeeded.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SymeNia.Models;
using MahApps.Metro.IconPacks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SymeNia.MainPages
{
    /// <summary>
    /// Interaction logic for winActivation.xaml
    /// </summary>
    public partial class winActivation : Window
    {
        public winActivation()
        {
            this.InitializeComponent();
            // When LoadLicenseFromFile returns null, both text boxes are left empty for the user
            // to fill.
            LicenseApplication loadLicense = LicenseApplication.LoadLicenseFromFile(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"license_symenia.lic"));
            if (loadLicense != null)
            {
                this.txtMobile.Text = loadLicense.Mobile;
                this.txtSerial.Text = loadLicense.SerialNumber;
            }
        }
        public bool InApp = true;
       

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult false tells a ShowDialog caller that no activation happened.
            DialogResult = false;
            Close();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is down, so other buttons are ignored;
            // this lets the window be dragged by this border.
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        private async void btnActivate_Click(object sender, RoutedEventArgs e)
        {
            // Both fields must hold non-whitespace text, otherwise an info dialog is shown and no
            // request is sent.
            if (string.IsNullOrWhiteSpace(txtMobile.Text) || string.IsNullOrWhiteSpace(txtSerial.Text))
            {
                new winMessageDialog(false, "اطلاعات", "لطفا مقادیر ورودی را وارد نمایید", "info").ShowDialog();
                return;
            }
            // Disabling both buttons keeps a second request or the demo action from starting while
            // the await is pending.
            btnDemo.IsEnabled = false;
            btnActivate.IsEnabled = false;
            try
            {
                // Failures such as network errors land in the catch below and are shown with their
                // message; the finally block restores the buttons in every case.
                await RequestToSiteAsync();
            }
            catch (Exception ex)
            {
                new winMessageDialog(false, "خطا", "عملیات فعالسازی با خطا مواجه شد" + Environment.NewLine + ex.Message, "error").ShowDialog();
            }
            finally
            {
                btnActivate.IsEnabled = true;
                btnDemo.IsEnabled = true;
            }
        }

        public static async Task<HttpResponseMessage> SendPostRequest(string url, int idsoftware, string serialnumber, string mobile, string iddevice)
        {
            // Each call creates and disposes its own HttpClient; the returned response is not
            // disposed here, so the caller owns it.
            using (HttpClient client = new HttpClient())
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // The JSON body carries only serialnumber, mobile and device_id.
                string jsonPayload = JsonConvert.SerializeObject(new
                {
                    serialnumber = serialnumber,
                    mobile = mobile,
                    device_id = iddevice,
                });
                request.Content = new StringContent(jsonPayload, Encoding.UTF8, "application/json");

                // SendAsync does not throw on error status codes, so the caller checks StatusCode
                // itself.
                var response = await client.SendAsync(request);
                return response;
            }
        }

        private async Task RequestToSiteAsync()
        {
            var response = await SendPostRequest("https://api.licensing.example/api/v1/taxpayer/add-device", 1, txtSerial.Text, txtMobile.Text, LicenseApplication.GetUniqueDeviceID());
            // Only 200 OK and 201 Created count as success; any other status shows the
            // invalid-input error.
            if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
            {
                string responseContent = await response.Content.ReadAsStringAsync();
                // The dynamic result is a JObject, so a missing or mistyped field makes the
                // conversions below throw (for example a missing is_store cannot become bool),
                // which the inner catch reports.
                var responseObject = JsonConvert.DeserializeObject<dynamic>(responseContent);

                try
                {
                    string companyCount = responseObject.company_count;
                    bool isStore = responseObject.is_store;
                    string productType = responseObject.product_type;

                    // Any other product type, including a missing one, is rejected as invalid
                    // input.
                    if (productType == "taxpayer")
                    {
                        LicenseApplication.CreatePubPvKey();
                        // The license runs from DateTime.Now to the same moment one year later.
                        LicenseApplication.CreateLifeLicense(txtMobile.Text, txtSerial.Text, companyCount, DateTime.Now, DateTime.Now.AddYears(1));
                        AppSetting.Demo = false;
                        // The in-memory IsStore is set false here, while the server's is_store
                        // reaches storage only through the StoreState setting below.
                        AppSetting.IsStore = false;
                        using (var unitOfWork = new UnitOfWork("Maindb"))
                        {
                            var setting = unitOfWork.ApplicationSettingRepository.GetByKey("StoreState");
                            // If no StoreState row exists, nothing is stored and activation still
                            // counts as successful.
                            if (setting != null)
                            {
                                // The value is 20 characters: 10 random, then "1" when is_store is
                                // true or "0" otherwise at index 10, then 9 random.
                                setting.Value = SymeNia.Utilities.RandomString(10) + (isStore == true ? "1" : "0") + SymeNia.Utilities.RandomString(9);
                                unitOfWork.ApplicationSettingRepository.Update(setting);
                                unitOfWork.ApplicationSettingRepository.Save();
                            }
                        }

                        new winMessageDialog(false, "تبریک !!!!", "نرم افزار SYMENIA با موفقیت فعال شد", "success").ShowDialog();
                        this.DialogResult = true;
                        this.Close();
                    }
                    else
                    {
                        new winMessageDialog(false, "خطا", "متاسفانه اطلاعات وارد شده نامعتبر است", "error").ShowDialog();
                        // On a window shown with ShowDialog, setting DialogResult also closes it,
                        // so the failure branches end the dialog too.
                        this.DialogResult = false;
                    }
                }
                catch (Exception ex)
                {
                    new winMessageDialog(false, "خطا", "مشکل در پردازش اطلاعات بازگشتی از سایت: " + ex.Message, "error").ShowDialog();
                    this.DialogResult = false;
                }


            }
            else
            {
                string responseContent = await response.Content.ReadAsStringAsync();
                new winMessageDialog(false, "خطا", "متاسفانه اطلاعات وارد شده نامعتبر است", "error").ShowDialog();
                this.DialogResult = false;
            }

        }

        private void btnDemo_Click(object sender, RoutedEventArgs e)
        {   
            
        }
    }
}
