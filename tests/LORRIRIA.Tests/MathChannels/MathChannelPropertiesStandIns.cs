// Beside 003's MathChannelPropertiesVM.cs, built into the tests from its own source: the report and math
// channel types it names. LORRIRIA's MTReport stamps its creator from App (a WPF Application), and the
// view model's static constructor lists LORRIRIA's types, which needs PresentationFramework, absent on
// Mono; declared here, the list is read from this assembly. Only the members the view model uses.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LORRIRIA.Reports.DSViewStates
{
    public class MTReport
    {
        public string Title { get; set; }

        public ObservableCollection<ViewStateMathChannel> Children { get; } = new ObservableCollection<ViewStateMathChannel>();
    }

    public abstract class ViewStateMathChannel
    {
        public string Title { get; set; }

        public ViewStateMathChannel Clone() => (ViewStateMathChannel)MemberwiseClone();
    }

    public abstract class SingleMathChannel : ViewStateMathChannel { }

    public abstract class DSViewStateMultiMathChannel : ViewStateMathChannel { }

    public abstract class HumidityRatioMathChannel : DSViewStateMultiMathChannel { }

    public interface IMathChannelVM<out T> where T : ViewStateMathChannel
    {
        T MathChannel { get; }
    }

    public class MathChannelVM<T> : IMathChannelVM<T> where T : ViewStateMathChannel
    {
        public MathChannelVM(T mathChannel) { MathChannel = mathChannel; }

        public T MathChannel { get; }
    }

    public class SingleChannelMathChannelVM : MathChannelVM<SingleMathChannel>
    {
        public SingleChannelMathChannelVM(SingleMathChannel mathChannel, IEnumerable<DatasetViewState> channels) : base(mathChannel) { }
    }

    public class HumidityRatioMathChannelVM : MathChannelVM<HumidityRatioMathChannel>
    {
        public HumidityRatioMathChannelVM(HumidityRatioMathChannel mathChannel, IEnumerable<DatasetViewState> channels) : base(mathChannel) { }
    }

    public class MultiChannelMathChannelVM : MathChannelVM<DSViewStateMultiMathChannel>
    {
        public MultiChannelMathChannelVM(DSViewStateMultiMathChannel mathChannel, IEnumerable<DatasetViewState> channels) : base(mathChannel) { }
    }
}
