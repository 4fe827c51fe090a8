// Stand-in for Telerik UI for WPF (not served by any registry here): only the members SymeNia uses.
// Holds the items of a RadMultiColumnComboBox and tells it when they are replaced.
using System;
using System.Collections;
using System.Collections.ObjectModel;

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewItemsSourceProvider
    {
        private readonly Collection<GridViewDataColumn> columns = new Collection<GridViewDataColumn>();
        private IEnumerable itemsSource;

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                EventHandler handler = ItemsSourceChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        public Collection<GridViewDataColumn> Columns
        {
            get { return columns; }
        }

        /// <summary>
        /// This value is only stored and no columns are generated from it, unlike Telerik.
        /// </summary>
        public bool AutoGenerateColumns { get; set; }

        public event EventHandler ItemsSourceChanged;
    }
}
