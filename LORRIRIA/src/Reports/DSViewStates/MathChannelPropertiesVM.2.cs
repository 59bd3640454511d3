using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using VelleNix.Units;
using LORRIRIA.Controls;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using MTCommon;
using ObdaLio.ViewModels;
using ObdaLio.Helpers;

namespace LORRIRIA.Reports.DSViewStates
{
    /// <summary>
    /// View model to control viewing math channel properties
    /// </summary>
    public class MathChannelPropertiesVM : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Gets a list of all available math channel types
        /// </summary>
        static ObservableCollection<ViewStateMathChannel> _AllMathChannels = new ObservableCollection<ViewStateMathChannel>((from a in System.Reflection.Assembly.GetAssembly(typeof(ViewStateMathChannel)).GetTypes().Where(a => a.IsSubclassOf(typeof(ViewStateMathChannel)) && !a.IsAbstract).ToList() select (Activator.CreateInstance(
            a, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, null, System.Threading.Thread.CurrentThread.CurrentCulture) as ViewStateMathChannel)).OrderBy(a => a.Title));

        /// <summary>
        /// The ReportChannels.ViewStateMathChannel that is currently being managed
        /// </summary>
        private ViewStateMathChannel _SelectedMathChannel;
        /// <summary>
        /// Gets or sets the math channel
        /// </summary>
        public ViewStateMathChannel SelectedMathChannel
        {
            get { return _SelectedMathChannel; }
            set
            {
                // Returning early on the same instance avoids rebuilding the channel view model
                // and raising change notifications for no change.
                if (value == _SelectedMathChannel)
                    return;

                _SelectedMathChannel = value;

                if (_SelectedMathChannel != null)
                {
                    // Every per-channel view model gets the report's current dataset channels as
                    // its candidate inputs. The type checks run in order and the first match wins.
                    var channels = _report.Children.OfType<DatasetViewState>().ToList();
                    if (_SelectedMathChannel is SingleMathChannel)
                        SelectedMathChannelVM = new SingleChannelMathChannelVM(_SelectedMathChannel as SingleMathChannel, channels);
                    else if (_SelectedMathChannel is HumidityRatioMathChannel)
                        SelectedMathChannelVM = new HumidityRatioMathChannelVM(_SelectedMathChannel as HumidityRatioMathChannel, channels);
                    else if (_SelectedMathChannel is DSViewStateMultiMathChannel)
                        SelectedMathChannelVM = new MultiChannelMathChannelVM(_SelectedMathChannel as DSViewStateMultiMathChannel, channels);
                }
                OnPropertyChanged("SelectedMathChannel");
                OnPropertyChanged("CanRemoveMathChannel");
            }
        }

        /// <summary>
        /// Gets or sets the command to manage math channels
        /// </summary>
        public RelayCommand ManageMathChannelsCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command to remove a math channel
        /// </summary>
        public RelayCommand RemoveMathChannelCommand { get; private set; }

        /// <summary>
        /// The collection of available math channels to view
        /// </summary>
        private ObservableCollection<ViewStateMathChannel> _AvailableMathChannels = new ObservableCollection<ViewStateMathChannel>();
        /// <summary>
        /// Gets the collection of available math channels
        /// </summary>
        public ObservableCollection<ViewStateMathChannel> AvailableMathChannels
        {
            get { return _AvailableMathChannels; }
            set
            {
                if (value == _AvailableMathChannels)
                    return;

                _AvailableMathChannels = value;
                OnPropertyChanged("AvailableMathChannels");
            }
        }

        /// <summary>
        /// The collection of math channels to be added in the dialog box
        /// </summary>
        private List<ViewStateMathChannel> _toAddMathChannels = new List<ViewStateMathChannel>();

        /// <summary>
        /// Gets or sets the title of the math channel being managed
        /// </summary>
        private string _Title;
        public string Title
        {
            get { return _Title; }
            private set { _Title = value; }
        }

        /// <summary>
        /// The averaging mode to calculate the math channel
        /// </summary>
        private AveragingMode _SelectedAveragingMode;
        /// <summary>
        /// Gets or sets the averaging mode
        /// </summary>
        public AveragingMode SelectedAveragingMode
        {
            get { return _SelectedAveragingMode; }
            set
            {
                if (value == _SelectedAveragingMode)
                    return;

                _SelectedAveragingMode = value;
                OnPropertyChanged("SelectedAveragingMode");
            }
        }

        /// <summary>
        /// The report to managed math channels for
        /// </summary>
        private MTReport _report;

        /// <summary>
        /// The view model that represents the currently selected math channel
        /// </summary>
        private IMathChannelVM<ViewStateMathChannel> _selectedMathChannelVM;
        public IMathChannelVM<ViewStateMathChannel> SelectedMathChannelVM
        {
            get { return _selectedMathChannelVM; }
            set
            {
                if (_selectedMathChannelVM == value)
                    return;

                _selectedMathChannelVM = value;
                OnPropertyChanged("SelectedMathChannelVM");
            }
        }

        public MathChannelPropertiesVM(MTReport report)
        {
            _report = report;
            ManageMathChannelsCommand = new RelayCommand(DoAddChannel);
            RemoveMathChannelCommand = new RelayCommand(DoRemoveChannel, CanRemoveChannel);

            Title = _report.Title;

            UpdateMathChannels();
        }

        /// <summary>
        /// Updates the collection of math channels to what the report has
        /// </summary>
        private void UpdateMathChannels()
        {
            ViewStateMathChannel math = null;
            // This is a deferred query, so each Contains in the second loop re-reads the report's
            // current children.
            var colleciton = _report.Children.OfType<ViewStateMathChannel>();
            foreach (var math_channel in colleciton)
            {
                math = math_channel;
                // Instances already listed are skipped, so existing entries keep their place and
                // any bound selection.
                if (AvailableMathChannels.Contains(math))
                    continue;

                AvailableMathChannels.Add(math);
            }

            // The ToList copy is needed because removing items from the collection being
            // enumerated would throw.
            foreach (var available in AvailableMathChannels.ToList())
            {
                if (!colleciton.Contains(available))
                {
                    AvailableMathChannels.Remove(available);
                }
            }
        }

        /// <summary>
        /// Determines whether a channel can be removed or not
        /// </summary>
        /// <param name="a">The argument that is passed to the command</param>
        /// <returns>True if the channel at the index can be removed; otherwise, false.</returns>
        private bool CanRemoveChannel(object a)
        {
            // Removal needs both a non-empty list and a current selection, since DoRemoveChannel
            // works on SelectedMathChannel.
            return AvailableMathChannels.Count > 0 && SelectedMathChannel != null;
        }

        /// <summary>
        /// Removes the selected channel at the index
        /// </summary>
        /// <param name="a">The argument passed to the command. Use to determine index to remove (not used)</param>
        private void DoRemoveChannel(object a)
        {
            // The audit entry is written whether or not the report actually held the channel.
            bool _removed = _report.Children.Remove(SelectedMathChannel);
            // The title is read here, before the selection is reset two lines below.
            Secure.WriteToAuditTrail(string.Format(AuditTrailRes.RemovedMathChannelFromReportFormat, SelectedMathChannel.Title, _report.Title));
            AvailableMathChannels.Remove(SelectedMathChannel);
            // This falls back to the first remaining channel, or null when the list is now empty.
            SelectedMathChannel = AvailableMathChannels.FirstOrDefault();
        }

        /// <summary>
        /// Executes the command to add math channel
        /// </summary>
        /// <param name="obj">The window that owns the selection dialog</param>
        private void DoAddChannel(object obj)
        {
            Window owner = null;
            // Any argument that is not a Window leaves the dialog without an owner.
            if (obj is Window)
                owner = obj as Window;

            ListSelectionDialog dialog = new ListSelectionDialog(_AllMathChannels, Properties.Resources.AddMathChannel);
            if (owner != null)
                dialog.Owner = owner;

            if (dialog.ShowDialog().Value)
            {
                foreach (ViewStateMathChannel math in dialog.SelectedItems.OfType<ViewStateMathChannel>())
                {
                    // The dialog lists the shared prototypes from _AllMathChannels, built once per
                    // process. Each is cloned so that a report never holds, or edits, the
                    // prototype itself.
                    ViewStateMathChannel new_math = math.Clone();
                    _report.Children.Add(new_math);
                    // The list is synced before selecting, so the new channel is present in
                    // AvailableMathChannels when it becomes selected.
                    UpdateMathChannels();

                    // Selection moves on every pass, so the last chosen item stays selected.
                    SelectedMathChannel = new_math;

                    Secure.WriteToAuditTrail(string.Format(AuditTrailRes.AddedMathChannelToReport, new_math.Title, _report.Title));
                }
            }
        }
    }
}
