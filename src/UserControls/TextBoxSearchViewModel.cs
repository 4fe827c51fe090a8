/*
 * A bindable holder for a search list and its chosen value. It raises PropertyChanged with the
 * property's name on every set.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace SymeNia.UserControls
{
    public class TextBoxSearchViewModel : INotifyPropertyChanged
    {
        private IEnumerable<object> _itemsSource;
        private object _selectedValue;

        public IEnumerable<object> ItemsSource
        {
            get => _itemsSource;
            set
            {
                // This notifies even when the same value is assigned again, because no equality
                // check is made.
                _itemsSource = value;
                OnPropertyChanged("ItemsSource");
            }
        }

        public object SelectedValue
        {
            get => _selectedValue;
            set
            {
                _selectedValue = value;
                OnPropertyChanged("SelectedValue");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
