// Stand-in for Telerik UI for WPF (not served by any registry here): only the members SymeNia uses.
// A column of a GridViewItemsSourceProvider; it is accepted from XAML but not shown.
using System.Windows.Data;

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewDataColumn
    {
        public object Header { get; set; }

        public Binding DataMemberBinding { get; set; }
    }
}
