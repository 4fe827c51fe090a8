using SymeNia.Models;
using System;
using System.IO;
using System.Windows;

namespace SymeNia
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Must exist before FirstInitDatabase runs; CreateDirectory does nothing when the
            // folder is already there.
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Databases"));
            try
            {
                new FirstInitDatabase();
            }
            catch (Exception ex)
            {
                new MainPages.winMessageDialog(false, "خطا", "خطا در آماده سازی پایگاه داده" + Environment.NewLine + ex.Message, "error").ShowDialog();
                Shutdown();
                return;
            }

            windowLogin login = new windowLogin();
            if (login.ShowDialog() != true)
            {
                Shutdown();
                return;
            }

            using (var unitOfWork = new UnitOfWork("Maindb"))
            {
                var storeState = unitOfWork.ApplicationSettingRepository.GetByKey("StoreState");
                // The flag is the character at index 10 of the stored value; a missing setting or
                // a value shorter than 11 characters leaves IsStore false.
                AppSetting.IsStore = storeState != null && storeState.Value.Length > 10 && storeState.Value.Substring(10, 1) == "1";
            }

            // Set only after login, so from here on closing the main window ends the process.
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            MainWindow mainWindow = new MainWindow();
            MainWindow = mainWindow;
            mainWindow.Show();
        }
    }
}
