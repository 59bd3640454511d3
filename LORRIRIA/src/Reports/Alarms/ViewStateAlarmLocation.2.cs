/*
 * Records one alarm position as a view state paired with the index of a reading inside it, both
 * fixed at construction.
 */
namespace LORRIRIA.Reports.Alarms
{
    public class ViewStateAlarmLocation
    {
        public ViewStateAlarmLocation(DSViewStates.ViewStateBase viewState, int readingIndex)
        {
            ViewState = viewState;
            ReadingIndex = readingIndex;
        }

        public DSViewStates.ViewStateBase ViewState { get; private set; }

        public int ReadingIndex { get; private set; }
    }
}
