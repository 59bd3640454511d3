using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA
{
    /// <summary>
    /// The saved layout of one grid column: which column (by its header resource key), where it
    /// stands, how wide it is, whether it shows and how it sorts. Saved with the preferences.
    /// </summary>
    [Serializable]
    public class ColumnInfo
    {
        public ColumnInfo(DataGridColumn column)
        {
            Header = DataGridColumnHeaderResource.GetHeaderResource(column);
            DisplayIndex = column.DisplayIndex;
            Width = column.Width.Value;
            WidthType = column.Width.UnitType;
            Visibility = column.Visibility;
            SortDirection = column.SortDirection;
        }

        public string Header { get; set; }

        public int DisplayIndex { get; set; }

        public double Width { get; set; }

        public DataGridLengthUnitType WidthType { get; set; }

        public Visibility Visibility { get; set; }

        public ListSortDirection? SortDirection { get; set; }

        /// <summary>
        /// Puts the saved layout back on the column. A saved position past the grid's columns is
        /// left out; a sorted column adds its sort to the grid's sorts.
        /// </summary>
        public void Apply(DataGridColumn column, int columnCount, SortDescriptionCollection sortDescriptions)
        {
            if (DisplayIndex >= 0 && DisplayIndex < columnCount)
            {
                column.DisplayIndex = DisplayIndex;
            }

            column.Width = new DataGridLength(Width, WidthType);
            column.Visibility = Visibility;
            column.SortDirection = SortDirection;

            if (SortDirection.HasValue && !string.IsNullOrEmpty(column.SortMemberPath))
            {
                sortDescriptions.Add(new SortDescription(column.SortMemberPath, SortDirection.Value));
            }
        }
    }
}
