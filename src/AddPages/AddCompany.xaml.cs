using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SymeNia.MainPages;
using SymeNia.Models;

namespace SymeNia.AddPages
{
    /// <summary>
    /// Interaction logic for AddCompany.xaml
    /// </summary>
    public partial class AddCompany : Window
    {
        /// <summary>
        /// When true, saving does not reload the company page in the main frame.
        /// </summary>
        public bool firstTime;
        /// <summary>
        /// 0 means a new company; any other value is the row OpenForm loads and btnSave_Click
        /// updates.
        /// </summary>
        public int IDCompany;

        public AddCompany()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Call after setting IDCompany. The status list is bound before any selection, so a new
        /// company starts on status 1 and an existing one on its stored status.
        /// </summary>
        public void OpenForm()
        {
            using (var unitOfWork = new UnitOfWork("Maindb"))
            {
                cmbStatus.ItemsSource = unitOfWork.StatusRepository.GetAll().ToList();
                cmbStatus.DisplayMemberPath = "StatusName";
                cmbStatus.SelectedValuePath = "ID";
                if (IDCompany == 0)
                {
                    cmbStatus.SelectedValue = 1;
                    return;
                }
                CompanyModel model = unitOfWork.CompanyRepository.GetById(IDCompany);
                txtCompanyName.Text = model.CompanyName;
                txtCodeEghtesadi.Text = model.CodeEghtesadi;
                txtIdTax.Text = model.IdTax;
                txtPvKey.Text = model.PvKey;
                txtPubKey.Text = model.PubKey;
                txtPubKeyOrg.Text = model.PubKeyOrg;
                txtPostalCode.Text = model.PostalCode;
                txtAddress.Text = model.Address;
                txtTell.Text = model.Tell;
                txtCodeShobe.Text = model.CodeShobe;
                txtSabtGharardadId.Text = model.SabtGharardadId;
                txtCodeGomrokEzhar.Text = model.CodeGomrokEzhar;
                cmbStatus.SelectedValue = model.Status;
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Checked on the trimmed text, so CharName below always gets one character.
            if (txtCompanyName.Text.Trim() == "")
            {
                new winMessageDialog(false, "اطلاعات", "لطفا نام شرکت را وارد نمایید", "info").ShowDialog();
                Keyboard.Focus(txtCompanyName);
                return;
            }
            try
            {
                // BgColor is drawn at random from these 20 entries only for a new company; an
                // update keeps the stored colour.
                List<string> colors = new List<string>() {  "#F44336" , "#E91E63", "#9C27B0", "#673AB7", "#3F51B5", "#2196F3", "#03A9F4" , "#00BCD4",
                      "#009688" , "#4CAF50" , "#8BC34A" , "#CDDC39" , "#FFEB3B" , "#FFC107" , "#FF9800" , "#FF5722" , "#795548",
                          "#9E9E9E" , "#607D8B" , "#333333"};

                CompanyModel model = new CompanyModel
                {
                    CompanyName = txtCompanyName.Text.Trim(),
                    CharName = txtCompanyName.Text.Trim().Substring(0, 1),
                    BgColor = colors[new Random().Next(colors.Count)],
                    CodeEghtesadi = txtCodeEghtesadi.Text.Trim(),
                    IdTax = txtIdTax.Text.Trim(),
                    PvKey = txtPvKey.Text.Trim(),
                    PubKey = txtPubKey.Text.Trim(),
                    PubKeyOrg = txtPubKeyOrg.Text.Trim(),
                    PostalCode = txtPostalCode.Text.Trim(),
                    Address = txtAddress.Text,
                    Tell = txtTell.Text.Trim(),
                    CodeShobe = txtCodeShobe.Text.Trim(),
                    SabtGharardadId = txtSabtGharardadId.Text.Trim(),
                    CodeGomrokEzhar = txtCodeGomrokEzhar.Text.Trim(),
                    Status = Convert.ToInt32(cmbStatus.SelectedValue)
                };

                using (var unitOfWork = new UnitOfWork("Maindb"))
                {
                    if (IDCompany == 0)
                    {
                        string dbName;
                        // The name is Company plus a 17-digit timestamp down to milliseconds. The
                        // loop takes a fresh timestamp until no company already uses the name.
                        do
                        {
                            dbName = "Company" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
                        }
                        while (unitOfWork.CompanyRepository.GetByDbName(dbName) != null);
                        model.DbName = dbName;
                        // The company row is saved before NewDatabaseContext is constructed for
                        // the new name. If that construction throws, the row is already stored and
                        // only the error dialog is shown.
                        unitOfWork.CompanyRepository.Insert(model);
                        unitOfWork.CompanyRepository.Save();
                        new NewDatabaseContext(dbName);
                    }
                    else
                    {
                        CompanyModel oldmodel = unitOfWork.CompanyRepository.GetById(IDCompany);
                        // ID, DbName and BgColor come from the stored row, so an edit never points
                        // the company at another database or changes its colour.
                        model.ID = IDCompany;
                        model.DbName = oldmodel.DbName;
                        model.BgColor = oldmodel.BgColor;
                        unitOfWork.CompanyRepository.Update(model);
                        unitOfWork.CompanyRepository.Save();
                    }
                }

                MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                if (mainWindow != null)
                {
                    CompanyModel item = mainWindow.CompanyItems.FirstOrDefault(c => c.ID == model.ID);
                    // A known company keeps its list position and a new one goes to the end.
                    // Remove with a null item just returns false.
                    int index = item == null ? mainWindow.CompanyItems.Count : mainWindow.CompanyItems.IndexOf(item);
                    // Read before the list changes, to know whether the saved company is the one
                    // currently open.
                    bool working = model.DbName == AppSetting.DbName;
                    mainWindow.CompanyItems.Remove(item);
                    // Only status 1 companies are put back in the list; any other status removes
                    // them.
                    if (model.Status == 1)
                    {
                        mainWindow.CompanyItems.Insert(index, model);
                        if (working)
                        {
                            mainWindow.cmbCompany.SelectedItem = model;
                        }
                    }
                    if (!firstTime)
                    {
                        // Navigating to null first makes the frame drop the current page before a
                        // new usercontrolCompany is loaded.
                        mainWindow.frmMain.NavigationService.Navigate(null);
                        mainWindow.frmMain.NavigationService.Navigate(new MainPages.usercontrolCompany());
                    }
                }
                this.Close();
            }
            catch (Exception ex)
            {
                new winMessageDialog(false, "خطا", "خطای اطلاعات ورودی" + Environment.NewLine + ex.Message, "error").ShowDialog();
            }
        }

        /// <summary>
        /// Escape closes and Ctrl+S saves; Handled stops the key from reaching the focused control.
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
