using SymeNia.MainPages;
using SymeNia.Models;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TaxCollectData.Library.Business;

namespace SymeNia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public ObservableCollection<CompanyModel> CompanyItems { get; set; } = new ObservableCollection<CompanyModel>();

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            using (var unitOfWork = new UnitOfWork("Maindb"))
            {
                foreach (var company in unitOfWork.CompanyRepository.GetActiveAll())
                {
                    CompanyItems.Add(company);
                }
                var maximize = unitOfWork.ApplicationSettingRepository.GetByKey("maximize_mainwindow");
                if (maximize != null && maximize.Value == "true")
                {
                    WindowState = WindowState.Maximized;
                }
            }
            if (CompanyItems.Count > 0)
            {
                cmbCompany.SelectedIndex = 0;
            }
        }

        private void cmbCompany_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CompanyModel company = cmbCompany.SelectedItem as CompanyModel;
            if (company == null)
            {
                if (CompanyItems.Count > 0)
                {
                    cmbCompany.SelectedIndex = 0;
                }
                return;
            }
            AppSetting.DbName = company.DbName;
            AppSetting.TokenTax = null;
            AppSetting.ConnectToTax = false;
            using (var unitOfWork = new UnitOfWork("Maindb"))
            {
                var baseUrl = unitOfWork.ApplicationSettingRepository.GetByKey("tax_baseurl");
                TaxApiService.Instance.Init(company.IdTax, company.PvKey, baseUrl?.Value);
            }
            AppSetting.ConnectToTax = AppSetting.RequestTheToken();
            ShowPage(new usercontrolDashboard());
        }

        private void ShowPage(UserControl page)
        {
            frmMain.NavigationService.Navigate(null);
            frmMain.NavigationService.Navigate(page);
        }

        private void btnDashboard_Click(object sender, RoutedEventArgs e)
        {
            ShowPage(new usercontrolDashboard());
        }

        private void btnCompany_Click(object sender, RoutedEventArgs e)
        {
            ShowPage(new usercontrolCompany());
        }

        private void btnCustomer_Click(object sender, RoutedEventArgs e)
        {
            ShowPage(new usercontrolCustomer());
        }

        private void btnKala_Click(object sender, RoutedEventArgs e)
        {
            ShowPage(new usercontrolKala());
        }

        private void btnInvoice_Click(object sender, RoutedEventArgs e)
        {
            ShowPage(new usercontrolInvoice());
        }

        private void btnChangePass_Click(object sender, RoutedEventArgs e)
        {
            new winChangePass { Owner = this, ShowInTaskbar = false }.ShowDialog();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void btnMaximize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
    }
}
