// Stand-in for MaterialDesignThemes.Wpf (not served by any registry here): the time picker is a plain text box holding the time as text ("HH:mm"); it has no clock popup.
using System.Windows;
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    public class TimePicker : TextBox
    {
        public static readonly DependencyProperty Is24HoursProperty =
            DependencyProperty.Register(nameof(Is24Hours), typeof(bool), typeof(TimePicker));

        public bool Is24Hours
        {
            get { return (bool)GetValue(Is24HoursProperty); }
            set { SetValue(Is24HoursProperty, value); }
        }
    }
}
