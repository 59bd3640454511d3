namespace LORRIRIA.Reports.Graph
{
    using System.Collections.Generic;
    using MTCommon;
    using ObdaLio.ViewModels;
    using LORRIRIA.Properties;

    /// <summary>
    /// Abstract ViewModel for a <see cref="ValueLine"/>
    /// </summary>
    public abstract class ValueLineVM : ViewModelBase<ValueLine>
    {
        /// <summary>
        /// Only top and bottom are offered as label positions for horizontal value lines.
        /// </summary>
        private readonly Dictionary<GraphLineLabelPosition, string> _positionDisplayOptions = new Dictionary<GraphLineLabelPosition, string> { 
        { GraphLineLabelPosition.TopLeft, Resources.Top },
        { GraphLineLabelPosition.BottomRight, Resources.Bottom } };

        #region Constructors

        /// <summary>
        /// Initializes an instance of the VM for the given item
        /// </summary>
        /// <param name="item">The item</param>
        public ValueLineVM(ValueLine item)
            : base(item)
        {
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the options for the position of the label for the item
        /// </summary>
        public Dictionary<GraphLineLabelPosition, string> PositionDisplayOptions
        {
            get { return this._positionDisplayOptions; }
        }

        #endregion Properties

        /// <summary>
        /// Gets a string which represents this instance
        /// </summary>
        /// <returns>A string</returns>
        public override string ToString()
        {
            // The view model shows the line's full label, including its value and unit.
            return this.Item.FullLabel;
        }
    }
}
