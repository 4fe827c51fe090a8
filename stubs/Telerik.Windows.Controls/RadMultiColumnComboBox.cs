// Stand-in for Telerik UI for WPF (not served by any registry here): only the members SymeNia uses.
// A ComboBox whose items come from ItemsSourceProvider.ItemsSource; the columns of the provider are not shown.
using System;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
    public class RadMultiColumnComboBox : ComboBox
    {
        private GridViewItemsSourceProvider itemsSourceProvider;

        public GridViewItemsSourceProvider ItemsSourceProvider
        {
            get { return itemsSourceProvider; }
            set
            {
                if (itemsSourceProvider != null)
                {
                    itemsSourceProvider.ItemsSourceChanged -= OnProviderItemsSourceChanged;
                }
                itemsSourceProvider = value;
                if (itemsSourceProvider != null)
                {
                    itemsSourceProvider.ItemsSourceChanged += OnProviderItemsSourceChanged;
                }
                ItemsSource = itemsSourceProvider == null ? null : itemsSourceProvider.ItemsSource;
            }
        }

        // Hides ComboBox.SelectionChanged so that XAML handlers with the Telerik signature bind to this event.
        public new event EventHandler<SelectionChangeEventArgs> SelectionChanged;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            EventHandler<SelectionChangeEventArgs> handler = SelectionChanged;
            if (handler != null)
            {
                // None of e's added or removed items are passed on, unlike Telerik, whose
                // arguments list them.
                handler(this, new SelectionChangeEventArgs());
            }
        }

        private void OnProviderItemsSourceChanged(object sender, EventArgs e)
        {
            ItemsSource = itemsSourceProvider.ItemsSource;
        }
    }
}
