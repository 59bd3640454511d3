using System;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.DataGrid;

namespace LORRIRIA
{
    public partial class CustomDataGrid : ThemedDataGrid
    {
        #region [Events]
        // This event is triggered when the user changes the options in the context menu
        // This functions just like the ColumnHeaderContextMenu's Closed event except
        // that it is also called when a column size or order is changed using the grid
        public event EventHandler ColumnInfoChanged;

        private void OnColumnInfoChanged()
        {
            // Null when nothing is subscribed, so the check keeps the raise from throwing. The
            // sender is the grid and the args carry no data.
            if (ColumnInfoChanged != null)
            {
                this.ColumnInfoChanged(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
