/*
 * Adds a new customer record or edits an existing one in a window whose mode is set by IDCustomer
 * before OpenForm is called. OpenForm fills the kind and status lists from the database, then
 * either clears the inputs and proposes a code or loads the stored record. On save, CheckInputs
 * validates the fields. btnSave_Click then builds a CustomerModel and either inserts it or updates
 * it through separate UnitOfWork instances, reloads the customer page in the main window's frame,
 * and closes. The window can also pull data by economic code from the tax service, and it can
 * shrink to a small strip near the main window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SymeNia.Models;
using System.Diagnostics;
using TaxCollectData.Library.Business;
using SymeNia.MainPages;

namespace SymeNia.AddPages

{
    /// <summary>
    /// Interaction logic for AddCustomer.xaml
    /// </summary>
    public partial class AddCustomer : Window
    {
        /// <summary>
        /// Zero means add mode; any other value is the ID of the record to edit. It must be set
        /// before OpenForm runs, because OpenForm, CheckInputs and btnSave_Click all branch on it.
        /// </summary>
        public long IDCustomer;

        /// <summary>
        /// Tracks whether btnMinimize_Click has shrunk the window to the strip; each click flips
        /// it.
        /// </summary>
        private bool minimized = false;

        public AddCustomer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The two lists are filled before FillInputs runs, so the Kind and Status values it
        /// assigns have matching items to select. In edit mode the code box is read-only and the
        /// minimize button is hidden, so the stored code cannot change.
        /// </summary>
        public void OpenForm()
        {
            FillKindCombo();
            FillKindStatus();  
            if (IDCustomer == 0)
            {

                ClearInputs();
            }
            else
            {
                btnMinimize.Visibility = Visibility.Collapsed;
                txtCodeHesabdari.IsReadOnly = true;
                FillInputs();
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Lets the user drag the window by this border, but only with the left mouse button.
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Any exception here shows the input error dialog instead of saving. That includes a
        /// non-numeric code in Convert.ToInt64 inside CheckInputs, or a null combo selection.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CheckInputs())
                {

                    // One of these 20 colors is picked at random as the new record's BgColor. In
                    // edit mode it is replaced below by the stored color, so editing keeps the
                    // original.
                    List<string> colors = new List<string>() {  "#F44336" , "#E91E63", "#9C27B0", "#673AB7", "#3F51B5", "#2196F3", "#03A9F4" , "#00BCD4",
                          "#009688" , "#4CAF50" , "#8BC34A" , "#CDDC39" , "#FFEB3B" , "#FFC107" , "#FF9800" , "#FF5722" , "#795548",
                              "#9E9E9E" , "#607D8B" , "#333333"};

                    Random RandomNumber = new Random();
                    int Index = RandomNumber.Next(colors.Count);
                    string CBG = colors[Index];

                    // CharName is the first character of the name. That is safe only because
                    // CheckInputs has already rejected an empty name.
                    CustomerModel model = new CustomerModel
                    {
                        CustomerName = txtName.Text,
                        Code = Convert.ToInt64(txtCodeHesabdari.Text),
                        CharName = txtName.Text.Substring(0, 1),
                        NationalCode = txtNationalCode.Text.Trim(),
                        Kind =Convert.ToInt32( cmbKind.SelectedValue.ToString()),
                        CodeEghtesadi = txtCodeEghtesadi.Text.Trim(),
                        CodePosti = txtPostalCode.Text.Trim(),
                        Tell = txtTell.Text.Trim(),
                        Address = txtAddress.Text,
                        BgColor=CBG,
                        CodeShobe=txtCodeShobe.Text.Trim(),
                        PassportId = txtPassportId.Text.Trim(),
                        Status = Convert.ToInt32(cmbStatus.SelectedValue.ToString())
                    };

                    if (IDCustomer == 0)
                    {
                        using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
                        {
                            // A new record's ID is set equal to its code, so that value must be
                            // unique. CheckInputs rejects a duplicate before this point.
                            model.ID = model.Code;
                            unitOfWork.CustomerRepository.Insert(model);
                            unitOfWork.CustomerRepository.Save();
                        }
                    }
                    else
                    {
                        using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
                        {
                            // The stored record is read only to copy its BgColor. The update then
                            // runs in a fresh UnitOfWork.
                            CustomerModel oldmodel = unitOfWork.CustomerRepository.GetById(IDCustomer);
                            model.BgColor = oldmodel.BgColor;
                            model.ID = IDCustomer;
                        }
                        using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
                        {

                            unitOfWork.CustomerRepository.Update(model);
                            unitOfWork.CustomerRepository.Save();
                        }
                    }

                    MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;
                    // The frame is cleared first, and then a new instance of the customer page is
                    // loaded, so the page is built again after the save.
                    mainWindow.frmMain.NavigationService.Navigate(null);
                    mainWindow.frmMain.NavigationService.Navigate(new MainPages.usercontrolCustomer());
                    this.Close();

                }
            }
            catch (Exception ex)
            {
                winMessageDialog winMessage = new winMessageDialog(false, "خطا", "خطای اطلاعات ورودی" + Environment.NewLine + ex.Message, "error");
                winMessage.ShowDialog();
            }
        }

        /// <summary>
        /// The checks run in order and stop at the first failure, with focus moved to the field in
        /// question. An empty code or name always blocks the save. A duplicate code blocks it only
        /// in add mode. A duplicate national code in add mode only warns, and the user can still
        /// choose to save.
        /// </summary>
        private bool CheckInputs()
        {
            if (txtCodeHesabdari.Text == "")
            {
                winMessageDialog winMessage = new winMessageDialog(false, "اطلاعات", "لطفا کد در سیستم حسابداری را وارد نمایید", "info");
                winMessage.ShowDialog();
                Keyboard.Focus(txtCodeHesabdari);
                return false;
            }
            else if (txtName.Text == "")
            {
                winMessageDialog winMessage = new winMessageDialog(false, "اطلاعات", "لطفا نام طرف حساب را وارد نمایید", "info");
                winMessage.ShowDialog();
                Keyboard.Focus(txtName);
                return false;
            }
            else
            {
                using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
                {
                    // In edit mode the record's own code would match itself. The IDCustomer == 0
                    // test stops that from being reported as a duplicate.
                    if (unitOfWork.CustomerRepository.CheckCode(Convert.ToInt64(txtCodeHesabdari.Text)) && IDCustomer == 0)
                    {
                        winMessageDialog winMessage = new winMessageDialog(false, "اطلاعات", "کد سیستم حسابداری وارد شده تکراری می باشد لطفا از کد دیگری استفاده نمایید", "info");
                        winMessage.ShowDialog();
                        Keyboard.Focus(txtCodeHesabdari);
                        return false;
                    }
                    // The repository is queried even when the box is empty. The empty-text tests
                    // that follow keep an empty national code from raising the warning.
                    if (unitOfWork.CustomerRepository.CheckNationalCode(txtNationalCode.Text) && IDCustomer == 0 && txtNationalCode.Text != "" && txtNationalCode.Text != null)
                    {
                        winMessageDialog winMessage = new winMessageDialog(true, "هشدار", "کد ملی وارد شده تکراری میباشد" + Environment.NewLine + "آیا مایل به ذخیره می باشید؟", "warning");
                        winMessage.ShowDialog();
                        // The warning dialog is created with its first argument true, unlike the
                        // info dialogs. Only a false DialogResult cancels here, so any other
                        // result lets the save go on.
                        if (winMessage.DialogResult == false)
                        {
                            Keyboard.Focus(txtNationalCode);
                            return false;
                        }
                    }

                }
                return true;
            }

        }

        public void ClearInputs()
        {
            txtName.Text = "";

            txtCodeHesabdari.Text = "";
            txtNationalCode.Text = "";
            cmbKind.SelectedIndex = 0;
            txtCodeEghtesadi.Text = "";
            txtPostalCode.Text = "";
            txtTell.Text = "";
            txtAddress.Text = "";
            txtPassportId.Text = "";
            // Index 1 selects the second item of the status list that FillKindStatus loaded, not
            // the item whose ID is 1.
            cmbStatus.SelectedIndex = 1;
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {

                // Whatever GetMaxCode returns is offered as the suggested code. It is overwritten
                // from the blank set a few lines above, and the user may still edit it.
                long MaxCode = unitOfWork.CustomerRepository.GetMaxCode();
                txtCodeHesabdari.Text = MaxCode.ToString();
            }

        }

        /// <summary>
        /// cmbKind's SelectedValue becomes the ID of the chosen KindCustomerModel. btnSave_Click
        /// converts that value to int.
        /// </summary>
        public void FillKindCombo()
        {
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                List<KindCustomerModel> list = unitOfWork.KindCustomerRepository.GetAll().ToList();
                cmbKind.ItemsSource = list;
                cmbKind.DisplayMemberPath = "KindName";
                cmbKind.SelectedValuePath = "ID";
            }
        }

        private void FillInputs()
        {
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
              // The record is read by IDCustomer, and each field is copied into its control.
              CustomerModel  model = unitOfWork.CustomerRepository.GetById(IDCustomer);
                txtName.Text = model.CustomerName;
                txtCodeHesabdari.Text = model.Code.ToString();
                txtNationalCode.Text = model.NationalCode;
                cmbKind.SelectedValue = model.Kind;
                txtCodeEghtesadi.Text = model.CodeEghtesadi;
                txtPostalCode.Text = model.CodePosti;
                txtTell.Text = model.Tell;
                txtAddress.Text = model.Address;
                txtCodeShobe.Text = model.CodeShobe;
                txtPassportId.Text = model.PassportId;
                cmbStatus.SelectedValue = model.Status;
            }
        }

        /// <summary>
        /// This works the same way as FillKindCombo, but for StatusModel rows, using StatusName as
        /// the display text and ID as the value.
        /// </summary>
        public void FillKindStatus()
        {
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                List<StatusModel> list = unitOfWork.StatusRepository.GetAll().ToList();
                cmbStatus.ItemsSource = list;
                cmbStatus.DisplayMemberPath = "StatusName";
                cmbStatus.SelectedValuePath = "ID";
            }
        }

        private void btnSearchCode_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The trimmed economic code is sent to the tax service. A null result means the
                // code was not found, while a failed call reaches the catch below.
                TaxCollectData.Library.Dto.Content.EconomicCodeModel model = TaxApiService.Instance.TaxApis.GetEconomicCodeInformation(txtCodeEghtesadi.Text.Trim());
                if (model != null)
                {
                    string name = model.Name?.Trim();
                    string active = model.Status?.Trim();
                    string type = model.Type?.Trim();
                    string postal = model.PostalCode?.Trim();

                    string address = model.Address?.Trim();
                    string nationalCode = model.NationalId?.Trim();
                    // Fields are filled only when the status text is ENABLED or ACTIVE. Any other
                    // status, including a null one, shows the inactive-code warning and changes
                    // nothing.
                    if (active == "ENABLED" || active == "ACTIVE")
                    {
                        txtName.Text = name;
                        txtAddress.Text = address;
                        txtPostalCode.Text = postal;
                        txtNationalCode.Text = nationalCode;
                        // Only LEGAL changes the kind selection. Other types leave cmbKind as it
                        // was.
                        if (type == "LEGAL")
                        {
                            cmbKind.SelectedValue = 2;
                        }

                    }
                    else
                    {
                        winMessageDialog winMessage = new winMessageDialog(false, "کد غیرفعال", "کد اقتصادی وارد شده غیر فعال است", "warning");
                        winMessage.ShowDialog();
                    }

                }
                else
                {
                    winMessageDialog winMessage = new winMessageDialog(false, "کد اقتصادی اشتباه", "کد اقتصادی وارد شده معتبر نمی باشد و موجود نیست" + Environment.NewLine + "برای کسب اطلاعات بیشتر از سایت سازمان امور مالیاتی استعلام کنید", "error");
                    winMessage.ShowDialog();
                    // After the error dialog closes, the inquiry page opens in the default browser
                    // through the shell.
                    Process.Start(new ProcessStartInfo("https://tax.gov.ir/action/do/InquiryNationalID") { UseShellExecute = true });
                }
            }
            catch (Exception ex)
            {
                winMessageDialog winMessage = new winMessageDialog(false, "خطا", "خطای اتصال به سامانه مودیان" + Environment.NewLine + ex.Message, "error");
                winMessage.ShowDialog();
            }
        }

        /// <summary>
        /// The main window's left edge and bottom edge are read first, because the collapsed strip
        /// is placed against them.
        /// </summary>
        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            double left = Application.Current.MainWindow.Left;
            double bottom = Application.Current.MainWindow.Top + Application.Current.MainWindow.ActualHeight;

            if (minimized)
            {
                icoMinimize.Kind = MahApps.Metro.IconPacks.PackIconMaterialKind.WindowMinimize;
                // Restoring sets the window back to 800 by 500. It is recentered only if some edge
                // now lies off the primary screen. On a 1920 by 1080 screen the centered position
                // is Left 560 and Top 290.
                this.Height = 500;
                this.Width = 800;

                double screenWidth = SystemParameters.PrimaryScreenWidth;
                double screenHeight = SystemParameters.PrimaryScreenHeight;

                double windowLeft = this.Left;
                double windowTop = this.Top;
                double windowWidth = this.Width;
                double windowHeight = this.Height;

                double safeLeft = screenWidth / 2 - windowWidth / 2;
                double safeTop = screenHeight / 2 - windowHeight / 2;

                if (windowLeft >= 0 && windowTop >= 0 && windowLeft + windowWidth <= screenWidth && windowTop + windowHeight <= screenHeight)
                {
                    // Window is still within the visible area of the screen, no need to move it back to center.
                }
                else
                {
                    // Window is out of the visible area of the screen, move it back to center.
                    this.Left = safeLeft;
                    this.Top = safeTop;
                }
            }
            else
            {
                icoMinimize.Kind = MahApps.Metro.IconPacks.PackIconMaterialKind.WindowMaximize;
                // When the main window is maximized, the strip goes near the left edge, 70 below
                // its ActualHeight. Otherwise it sits at the main window's left edge with its top
                // 55 above the main window's bottom. For example, Top 50 and height 700 give a
                // bottom of 750, so the strip's Top is 695, and its 55-unit height then ends
                // exactly at that bottom.
                if (Application.Current.MainWindow.WindowState == WindowState.Maximized)
                {
                    this.Left = 10;
                    this.Top = Application.Current.MainWindow.ActualHeight - 70;

                }
                else
                {
                    this.Left = left;
                    this.Top = bottom - 55;
                }

                this.Height = 55;
                this.Width = 250;

            }
            minimized = !minimized;
        }

        /// <summary>
        /// Handling the preview event catches the keys before the focused input does, and Handled
        /// stops them from going further. Escape closes the window. Ctrl+S runs the same save as
        /// the button, but only when Control is the sole modifier, so Ctrl+Shift+S does nothing
        /// here.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                btnExit_Click(sender, e);
                e.Handled = true;
            }
            if (e.Key == Key.S && Keyboard.Modifiers == ModifierKeys.Control)
            {
                btnSave_Click(sender, e);
                e.Handled = true;

            }
        }
    }
}
