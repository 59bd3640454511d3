/*
 * Adds an integer Index and an untyped Tag to a WPF DataGridTextColumn, so callers can attach
 * their own position and data to a column.
 */
using System;
using System.Windows.Controls;

namespace LORRIRIA.Reports.Grid
{
    public class TaggableDataGridTextColumn : DataGridTextColumn
    {
        private int _index;
        private object _tag;

        public int Index 
        {
            get { return _index; }
            set { _index = value; }
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }
    }
}
