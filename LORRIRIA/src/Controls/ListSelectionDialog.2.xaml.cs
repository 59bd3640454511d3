/*
 * Window that lists the given items under a title and exposes the list's single and multiple
 * selections, with an optional description area. Callers read SelectedItem or SelectedItems after
 * the dialog returns true from OK.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Controls
{
	/// <summary>
	/// Interaction logic for ListSelectionDialog.xaml
	/// </summary>
	public partial class ListSelectionDialog : Window
	{
		public ListSelectionDialog(IEnumerable<object> items, string title, bool showDescriptions)
		{
			InitializeComponent();
			list.ItemsSource = items;
			Title = title;
			// Collapsed rather than hidden, so the description area takes no space when turned
			// off.
			descriptionText.Visibility = (showDescriptions ? Visibility.Visible : Visibility.Collapsed);
		}
		
		public object SelectedItem
		{
			get { return list.SelectedItem; }
		}
		
		public IList SelectedItems
		{
			get { return list.SelectedItems; }
		}
		
		private void btnOK_Click(object sender, RoutedEventArgs e) {
			// A true DialogResult closes the modal window and makes ShowDialog return true.
			DialogResult = true;
		}
	}
}
