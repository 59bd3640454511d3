using LORRIRIA.Reports.DSViewStates;

namespace LORRIRIA.Reports.Alarms
{
    /// <summary>
    /// This class is used to store the location of an alarm sample of a report
    /// </summary>
    public class ViewStateAlarmLocation
    {
        /// <summary>
        /// Values are stored unchecked, so a null view or negative index passes through.
        /// </summary>
        public ViewStateAlarmLocation(ViewStateBase viewState, int readingIndex)
        {
            ViewState = viewState;
            ReadingIndex = readingIndex;
        }

        public ViewStateBase ViewState { get; private set; }
        public int ReadingIndex { get; private set; }
    }
}
