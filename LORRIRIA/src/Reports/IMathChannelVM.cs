namespace LORRIRIA.Reports.DSViewStates
{
    /// <summary>
    /// The view model that edits one math channel; the properties dialog shows whichever kind is
    /// selected.
    /// </summary>
    public interface IMathChannelVM<out T> where T : ViewStateMathChannel
    {
        T MathChannel { get; }
    }
}
