using System;
using System.Collections.Generic;
using ObdaLio.ViewModels;
using VelleNix;
using VelleNix.Units;
using System.Windows;

namespace LORRIRIA.Reports.Graph
{
	/// <summary>
	/// Base class for viewing the properties of any <see cref="ValueLine"/>.
	/// </summary>
	public abstract class ValueLineVM : ViewModelBase<ValueLine>
	{
		#region Member Variables

		// Position options for the label.
		private readonly Dictionary<GraphLineLabelPosition, string> _positionDisplayOptions = new Dictionary<GraphLineLabelPosition, string>()
		{
			{ GraphLineLabelPosition.TopLeft, LORRIRIA.Properties.Resources.Top },
			{ GraphLineLabelPosition.BottomRight, LORRIRIA.Properties.Resources.Bottom }
		};

		#endregion
		
		#region Constructors

		/// <summary>Initializes a new instance of the <see cref="ValueLineVM"/> class.</summary>
		/// <param name="item">The report item to work with.</param>
		public ValueLineVM(ValueLine item) : base(item) { }

		#endregion

		#region Properties

		/// <summary>Gets a listing of position display options (what is shown in the combo box).</summary>
		public Dictionary<GraphLineLabelPosition, string> PositionDisplayOptions { get => _positionDisplayOptions; }

		#endregion

		#region Methods

		/// <summary>
		///     Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		///     A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString() => Item.FullLabel;
		
		#endregion
	}
}
