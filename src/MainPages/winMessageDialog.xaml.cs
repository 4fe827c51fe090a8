using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace SymeNia.MainPages
{
    /// <summary>
    /// Interaction logic for winMessageDialog.xaml
    /// </summary>
    public partial class winMessageDialog : Window
    {
        /// <summary>
        /// iconPath picks the colour and glyph: "error", "success" or "warning". Any other value,
        /// including null, keeps the blue "i" default set below.
        /// </summary>
        public winMessageDialog(bool isConfirm, string title, string message, string iconPath)
        {
            InitializeComponent();
            lblTitle.Text = title;
            lblMessage.Text = message;
            // Cancel appears only for confirmations; otherwise OK is the only answer.
            btnCancel.Visibility = isConfirm ? Visibility.Visible : Visibility.Collapsed;
            string color = "#2196F3";
            string icon = "i";
            switch (iconPath)
            {
                case "error":
                    color = "#F44336";
                    icon = "×";
                    break;
                case "success":
                    color = "#4CAF50";
                    icon = "✓";
                    break;
                case "warning":
                    color = "#FF9800";
                    icon = "!";
                    break;
            }
            brdIcon.Background = (Brush)new BrushConverter().ConvertFrom(color);
            // The title bar reuses the icon's brush so the two always match.
            brdTitle.Background = brdIcon.Background;
            lblIcon.Text = icon;
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            CloseWith(true);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWith(false);
        }

        /// <summary>
        /// Setting DialogResult throws InvalidOperationException when the window was opened with
        /// Show(). The exception is swallowed so that Close() still runs.
        /// </summary>
        private void CloseWith(bool result)
        {
            // Show() (winImportInvoice) leaves no dialog to answer
            try
            {
                DialogResult = result;
            }
            catch (System.InvalidOperationException)
            {
            }
            Close();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter answers true and Escape answers false, the same as the OK and Cancel buttons.
            if (e.Key == Key.Return)
            {
                CloseWith(true);
            }
            if (e.Key == Key.Escape)
            {
                CloseWith(false);
            }
        }
    }
}
