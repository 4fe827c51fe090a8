using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SymeNia.MainPages;
using SymeNia.Models;
using SymeNia.UtilityPages;

namespace SymeNia.AddPages
{
    /// <summary>
    /// Interaction logic for AddKala.xaml
    /// </summary>
    public partial class AddKala : Window
    {
        /// <summary>
        /// 0 means a new item. Otherwise it is the ID of the item being edited.
        /// </summary>
        public long IDKala;

        public AddKala()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The lookup combos are filled before ClearInputs or FillInputs, since both set
        /// SelectedIndex or SelectedValue on them.
        /// </summary>
        public void OpenForm()
        {
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                cmbKind.ItemsSource = unitOfWork.KindKalaRepository.GetAll().ToList();
                cmbKind.DisplayMemberPath = "KindName";
                cmbKind.SelectedValuePath = "ID";
                cmbVahed.ItemsSource = unitOfWork.VahedRepository.GetAll().ToList();
                cmbVahed.DisplayMemberPath = "VahedName";
                cmbVahed.SelectedValuePath = "ID";
                cmbStatus.ItemsSource = unitOfWork.StatusRepository.GetAll().ToList();
                cmbStatus.DisplayMemberPath = "StatusName";
                cmbStatus.SelectedValuePath = "ID";
            }
            if (IDKala == 0)
            {
                ClearInputs();
            }
            else
            {
                // For new items the ID is taken from the code, so the code of an existing item
                // cannot be edited.
                txtCode.IsReadOnly = true;
                FillInputs();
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
            try
            {
                if (CheckInputs())
                {
                    // A new item gets a random background colour from this list. On update the
                    // stored colour is read back, so editing never changes it.
                    List<string> colors = new List<string>() {  "#F44336" , "#E91E63", "#9C27B0", "#673AB7", "#3F51B5", "#2196F3", "#03A9F4" , "#00BCD4",
                          "#009688" , "#4CAF50" , "#8BC34A" , "#CDDC39" , "#FFEB3B" , "#FFC107" , "#FF9800" , "#FF5722" , "#795548",
                              "#9E9E9E" , "#607D8B" , "#333333"};

                    KalaModel model = new KalaModel
                    {
                        Code = Convert.ToInt64(txtCode.Text),
                        KalaName = txtName.Text,
                        CharName = txtName.Text.Substring(0, 1),
                        BgColor = colors[new Random().Next(colors.Count)],
                        TaxId = txtTaxId.Text.Trim(),
                        Kind = Convert.ToInt32(cmbKind.SelectedValue),
                        Vahed = Convert.ToInt32(cmbVahed.SelectedValue),
                        NerkhArzesh = ToDouble(txtNerkhArzesh.Text),
                        NerkhVojooh = ToDouble(txtNerkhVojooh.Text),
                        MozooVojooh = txtMozooVojooh.Text.Trim(),
                        MozooSaierMaliat = txtMozooSaierMaliat.Text.Trim(),
                        NerkhSaierMaliat = ToDouble(txtNerkhSaierMaliat.Text),
                        Status = Convert.ToInt32(cmbStatus.SelectedValue)
                    };

                    using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
                    {
                        if (IDKala == 0)
                        {
                            // For new items the ID equals the code. CheckInputs has already
                            // rejected a code that exists.
                            model.ID = model.Code;
                            unitOfWork.KalaRepository.Insert(model);
                        }
                        else
                        {
                            model.ID = IDKala;
                            // GetById must find the item, otherwise reading BgColor throws and the
                            // handler shows the error.
                            model.BgColor = unitOfWork.KalaRepository.GetById(IDKala).BgColor;
                            unitOfWork.KalaRepository.Update(model);
                        }
                        unitOfWork.KalaRepository.Save();
                    }

                    MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;
                    // Navigating to null first forces a fresh usercontrolKala, so the list reloads
                    // with the saved item.
                    mainWindow.frmMain.NavigationService.Navigate(null);
                    mainWindow.frmMain.NavigationService.Navigate(new MainPages.usercontrolKala());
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
        /// Blank input counts as 0. Any other text is parsed with the current culture and throws if
        /// it is not a number.
        /// </summary>
        private static double ToDouble(string text)
        {
            return string.IsNullOrWhiteSpace(text) ? 0 : Convert.ToDouble(text.Trim());
        }

        private bool CheckInputs()
        {
            if (txtCode.Text == "")
            {
                new winMessageDialog(false, "اطلاعات", "لطفا کد کالا را وارد نمایید", "info").ShowDialog();
                Keyboard.Focus(txtCode);
                return false;
            }
            if (txtName.Text == "")
            {
                new winMessageDialog(false, "اطلاعات", "لطفا نام کالا را وارد نمایید", "info").ShowDialog();
                Keyboard.Focus(txtName);
                return false;
            }
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                // The duplicate check applies only to new items, because an edit keeps its
                // read-only code.
                if (IDKala == 0 && unitOfWork.KalaRepository.CheckCode(Convert.ToInt64(txtCode.Text)))
                {
                    new winMessageDialog(false, "اطلاعات", "کد کالا وارد شده تکراری می باشد لطفا از کد دیگری استفاده نمایید", "info").ShowDialog();
                    Keyboard.Focus(txtCode);
                    return false;
                }
            }
            return true;
        }

        private void ClearInputs()
        {
            txtName.Text = "";
            txtTaxId.Text = "";
            txtNerkhArzesh.Text = "0";
            txtNerkhVojooh.Text = "0";
            txtMozooVojooh.Text = "";
            txtMozooSaierMaliat.Text = "";
            txtNerkhSaierMaliat.Text = "0";
            cmbKind.SelectedIndex = 0;
            cmbVahed.SelectedIndex = 0;
            // Status is set by value rather than by index, unlike kind and unit.
            cmbStatus.SelectedValue = 1;
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                // The code box is prefilled with whatever GetMaxCode returns.
                txtCode.Text = unitOfWork.KalaRepository.GetMaxCode().ToString();
            }
        }

        private void FillInputs()
        {
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                KalaModel model = unitOfWork.KalaRepository.GetById(IDKala);
                txtCode.Text = model.Code.ToString();
                txtName.Text = model.KalaName;
                txtTaxId.Text = model.TaxId;
                cmbKind.SelectedValue = model.Kind;
                cmbVahed.SelectedValue = model.Vahed;
                txtNerkhArzesh.Text = model.NerkhArzesh.ToString();
                txtNerkhVojooh.Text = model.NerkhVojooh.ToString();
                txtMozooVojooh.Text = model.MozooVojooh;
                txtMozooSaierMaliat.Text = model.MozooSaierMaliat;
                txtNerkhSaierMaliat.Text = model.NerkhSaierMaliat.ToString();
                cmbStatus.SelectedValue = model.Status;
            }
        }

        private void btnStuffSearch_Click(object sender, RoutedEventArgs e)
        {
            winStuffSearch win = new winStuffSearch();
            win.Owner = this;
            win.ShowInTaskbar = false;
            win.ShowDialog();
            // An empty TaxIdValue means nothing was chosen, so the current tax fields are left as
            // they are.
            if (win.TaxIdValue != "")
            {
                txtTaxId.Text = win.TaxIdValue;
                txtNerkhArzesh.Text = win.TaxValue;
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                btnExit_Click(sender, e);
                e.Handled = true;
            }
            // Ctrl+S saves, the same as the save button.
            if (e.Key == Key.S && Keyboard.Modifiers == ModifierKeys.Control)
            {
                btnSave_Click(sender, e);
                e.Handled = true;
            }
        }
    }
}
