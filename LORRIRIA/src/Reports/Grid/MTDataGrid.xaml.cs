/*
 * A themed data grid for timestamped report rows. Ctrl plus mouse wheel changes the font size, and
 * double-clicking a cell makes the selected row's time the epoch of that cell's time-delta column.
 * Date and delta cells are copied to the clipboard as formatted text. Annotation adorners are kept
 * in a dictionary keyed by DBox, so each key has at most one, and each adorner is removed when it
 * loses focus. Dragging a column header near an edge scrolls sideways, and a filter accepts only
 * rows whose Visibility is Visible.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ActiproSoftware.Windows.Controls.DataGrid;
using System.Windows.Data;

namespace LORRIRIA.Reports.Grid
{
    /// <summary>
    /// Interaction logic for MTDataGrid.xaml
    /// </summary>
	public partial class MTDataGrid : ThemedDataGrid
	{
		/// <summary>
		/// Taken from the first adorned element and then reused for every later add and remove.
		/// </summary>
		private AdornerLayer ALayer { get; set; }
		private Dictionary<DBox, KeyedControlAdorner> AdornerCollection { get; set; }

		public MTDataGrid()
		{
			this.InitializeComponent();
			this.AdornerCollection = new Dictionary<DBox, KeyedControlAdorner>();
		}

		protected override void OnPreviewMouseWheel( MouseWheelEventArgs e )
		{
			// Only Control alone zooms; with no modifier or other combinations, the base wheel
			// handling runs.
			if(Keyboard.Modifiers == ModifierKeys.Control)
			{
				// Shrinking happens only when the result stays above zero, so at size 1 the font
				// stays at 1.
				if(e.Delta > 0)
					this.FontSize++;
				else if(this.FontSize - 1 > 0)
					this.FontSize--;

				// Marking the event handled keeps the wheel from also scrolling the grid.
				e.Handled = true;
			}
			else
				base.OnPreviewMouseWheel( e );
		}

		private void DataGridCell_MouseDoubleClick( object sender, MouseButtonEventArgs e )
		{
			var cell = sender as DataGridCell;
			var row = this.SelectedItem as MTDataGridRow;
			var column = cell.Column as TimeDeltaColumn;
			// The column's deltas are then shown relative to the selected row's time, and Refresh
			// redraws them.
			column.TimeSync.Epoch = row.Time;
			column.Refresh();
		}

		protected override DependencyObject GetContainerForItemOverride()
		{
			return base.GetContainerForItemOverride();
		}

		#region Adorners
		public void SetAdorner( UIElement UIsender, object context, DBox tag )
		{
			// A repeated tag is ignored, so a second call for the same key adds nothing.
			if(!AdornerCollection.ContainsKey( tag ))
			{
				// Get the Adorner layer
				var A = new KeyedControlAdorner( UIsender ) {
					Key = tag,
					Child = new GridAnnotation { DataContext = context }
				};
				A.LostFocus += new RoutedEventHandler( A_LostFocus );
				if(ALayer == null)
					ALayer = AdornerLayer.GetAdornerLayer( UIsender );
				ALayer.Add( A );
				AdornerCollection.Add( tag, A );
			}
		}

		void A_LostFocus( object sender, RoutedEventArgs e )
		{
			RemoveAdorner( ( sender as KeyedControlAdorner ).Key );
		}

		public void RemoveAdorner( DBox value )
		{
			if(value != null && AdornerCollection.ContainsKey(value))
			{
				var A = AdornerCollection[value];
				// A new delegate instance still detaches the handler because delegates compare by
				// target and method.
				A.LostFocus -= new RoutedEventHandler( A_LostFocus );
				ALayer.Remove( A );
				AdornerCollection.Remove( value );
				Console.WriteLine("Removing Tag: " + A.Child.DataContext);
			}
		}

		#endregion

		private void DateTextColumn_CopyingCellClipboardContent( object sender, DataGridCellClipboardEventArgs e )
		{
			var dg = e.Column as DataGridTextColumn;
			// Formatting with the binding's StringFormat makes the copied text match the displayed
			// text.
			var time = (DateTime)e.Content;
			e.Content = time.ToString( dg.Binding.StringFormat );
		}

		private void deltaColumn_CopyingCellClipboardContent( object sender, DataGridCellClipboardEventArgs e )
		{
			if(e.Item is MTDataGridRow)
				e.Content = this.deltaColumn.TimeSync.GetTimeSpanString( ((MTDataGridRow)e.Item).Time );
		}

		#region DragScroll by dragColumn
		protected override void OnColumnHeaderDragDelta( System.Windows.Controls.Primitives.DragDeltaEventArgs e )
		{
			var mousePosition = Mouse.GetPosition( this );
			var scroll = this.FindChild<ScrollViewer>();
			// The edge zones are 50 px wide, and each drag step inside one scrolls 5 px toward
			// that edge.
			if(mousePosition.X > this.RenderSize.Width - 50)
				scroll.ScrollToHorizontalOffset( scroll.HorizontalOffset + 5 );
			if(mousePosition.X < 50)
				scroll.ScrollToHorizontalOffset( scroll.HorizontalOffset - 5 );
			base.OnColumnHeaderDragDelta( e );
		}
		#endregion

		#region Filtering predicate        
		private void CollectionViewSource_Filter( object sender, FilterEventArgs e )
		{
			// Items that are not MTGridRow are always rejected.
			var item = e.Item as MTGridRow;
			if(item != null)
				e.Accepted = item.Visibility == Visibility.Visible;
			else
				e.Accepted =false;
		}
		#endregion
	}

	public class MTDataGridRow : MTGridRow
	{
		public MTDataGridRow( int index, DateTime time, IList<DBox> values, LORRIRIA.Reports.Alarms.ReportAlarmAggregator alarmAggregator )
		{
			this.Time = time;
			this.Values = values;
			this.RowNumber = index;
			this.AlarmAggregator = alarmAggregator;
		}

		public int RowNumber { get; private set; }
		public IList<DBox> Values { get; private set; }
		public LORRIRIA.Reports.Alarms.ReportAlarmAggregator AlarmAggregator { get; private set; }

		public void PropChanged()
		{
			OnPropertyChanged( "PropChanged" );
			// Re-aggregating after the change notice keeps the alarm totals in step with the row's
			// values.
			this.AlarmAggregator.ReAggregate();
		}
	}
}
