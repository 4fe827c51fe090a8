/*
 * A login dialog that asks only for a password and checks it through UserRepository.Login on the
 * Maindb database. DialogResult tells the caller whether login succeeded, and the Enter and Escape
 * keys act as the Login and Exit buttons.
 */
using System.Net;
using System.Windows;
using System.Windows.Input;
using SymeNia.MainPages;

namespace SymeNia
{
    /// <summary>
    /// windowLogin.xaml
    /// </summary>
    public partial class windowLogin : Window
    {
        public windowLogin()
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
            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return false.
            this.DialogResult = false;
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {

            // Turns the SecurePassword into a plain string so it can be tested for empty and
            // passed to Login.
            string password = new NetworkCredential(string.Empty, txtPass.SecurePassword).Password;
            if (password == "")
            {
                winMessageDialog win = new winMessageDialog(false, "اطلاعات", "لطفا رمز عبور را وارد نمایید", "info");
                win.ShowDialog();
                return;
            }
            // Each attempt gets a fresh unit, and the using block disposes its context on success,
            // on failure or when an exception is thrown.
            using (var unitOfWork = new UnitOfWork("Maindb"))
            {

                if (unitOfWork.UserRepository.Login(password))
                {
                    this.DialogResult = true;
                    this.Close();
                }
                else
                {
                    winMessageDialog win = new winMessageDialog(false, "رمز اشتباه", "رمز عبور اشتباه است لطفا رمز عبور صحیح را وارد نمایید", "error");
                    win.ShowDialog();
                }
            }

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(txtPass);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Raising Button.ClickEvent runs the button's Click handlers just as a mouse click
                // would.
                btnLogin.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            }
            if (e.Key == Key.Escape)
            {
                btnExit.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            }
        }
    }
}
