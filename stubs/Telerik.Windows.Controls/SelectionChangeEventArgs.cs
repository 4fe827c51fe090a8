// Stand-in for Telerik UI for WPF (not served by any registry here): only the members SymeNia uses.
// The handlers read the new selection from the combo box itself, so the arguments carry no data.
using System;

namespace Telerik.Windows.Controls
{
    public class SelectionChangeEventArgs : EventArgs
    {
    }
}
