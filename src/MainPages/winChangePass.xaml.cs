/*
 * Lets the user set a new password for the user record with id 1. Both password boxes are read as
 * plain strings and compared; on a match the hash is saved and the window closes, otherwise an
 * info dialog appears and focus returns to the repeat box.
 */
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace SymeNia.MainPages
{
    /// <summary>
    /// Interaction logic for winChangePass.xaml
    /// </summary>
    public partial class winChangePass : Window
    {
        public winChangePass()
        {
            this.InitializeComponent();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // NetworkCredential turns the SecurePassword into a plain string so it can be compared
            // and hashed.
            string newPw = new NetworkCredential(string.Empty, txtPass.SecurePassword).Password;
            string confirmPw = new NetworkCredential(string.Empty, txtRepeatPass.SecurePassword).Password;

            // Two empty boxes compare equal, so an empty password passes this check and is saved.
            if (newPw == confirmPw)
            {
                using (var unitOfWork = new UnitOfWork("Maindb"))
                {
                    // The user with id 1 is always the one updated.
                    var user = unitOfWork.UserRepository.GetById(1);
                    // Only the hash produced by HashPassword is stored, never the plain text.
                    user.Password = Utilities.HashPassword(newPw);
                    unitOfWork.UserRepository.Update(user);
                    unitOfWork.UserRepository.Save();
                    new winMessageDialog(false, "عملیات موفق", "رمز عبور با موفقیت تغییر کرد", "success").ShowDialog();
                }
                this.Close();
            }
            else
            {
                new winMessageDialog(false, "اطلاعات", "تکرار رمز عبور برابر نیست. لطفا دوباره تلاش کنید", "info").ShowDialog();
                Keyboard.Focus(txtRepeatPass);
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
