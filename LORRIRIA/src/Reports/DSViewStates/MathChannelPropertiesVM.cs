/*
 * Manages the math channels attached to one MTReport. A static catalog holds one instance of every
 * concrete ViewStateMathChannel subclass in that class's assembly, sorted by Title, and serves as
 * the list of templates to add from. AvailableMathChannels mirrors the report's
 * ViewStateMathChannel children and is resynchronised by UpdateMathChannels after construction and
 * after each add. Selecting a channel builds the editor view model that fits its concrete type,
 * fed with the report's DatasetViewState children. Adding puts clones of the chosen templates into
 * the report and removing drops the selected channel, and both write to the audit trail.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ObdaLio.Helpers;

namespace LORRIRIA.Reports.DSViewStates
{
    public class MathChannelPropertiesVM : VelleNix.Helpers.NotifyPropertyChangedBase
    {
        /// <summary>
        /// Runs once, before first use of the type. Activator.CreateInstance with Public|Instance
        /// binding and null arguments calls each subclass's public parameterless constructor, so a
        /// concrete subclass without one makes the type initializer throw.
        /// </summary>
        static MathChannelPropertiesVM()
        {
            _AllMathChannels = new ObservableCollection<ViewStateMathChannel>(
                
                System.Reflection.Assembly.GetAssembly(typeof(ViewStateMathChannel)).GetTypes()
                .Where(a => a.IsSubclassOf(typeof(ViewStateMathChannel)) && !a.IsAbstract)
                .Select(a => Activator.CreateInstance(a, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, null, null,
                       System.Threading.Thread.CurrentThread.CurrentCulture) as ViewStateMathChannel)
                .OrderBy(a => a.Title)
                ); 
        }

        /// <summary>
        /// Shared by every instance and used only as templates: DoAddChannel adds clones of these
        /// objects to a report, never the objects themselves.
        /// </summary>
        private static ObservableCollection<ViewStateMathChannel> _AllMathChannels;
        private ObservableCollection<ViewStateMathChannel> _AvailableMathChannels = new ObservableCollection<ViewStateMathChannel>();
        private List<ViewStateMathChannel> _toAddMathChannels = new List<ViewStateMathChannel>(); 
        private ViewStateMathChannel _SelectedMathChannel;
        private RelayCommand _ManageMathChannelsCommand;
        private RelayCommand _RemoveMathChannelCommand;
        private string _title;
        private AveragingMode _SelectedAveragingMode;
        private MTReport _report;
        private IMathChannelVM<ViewStateMathChannel> _selectedMathChannelVM;

        public MathChannelPropertiesVM(MTReport report)
        {
            // The report must be set before UpdateMathChannels runs, because that method reads its
            // children.
            _report = report;
            ManageMathChannelsCommand = new RelayCommand(DoAddChannel);
            RemoveMathChannelCommand = new RelayCommand(DoRemoveChannel, CanRemoveChannel);
            Title = _report.Title;
            UpdateMathChannels();

        }
        

        public ViewStateMathChannel SelectedMathChannel
        {
            get { return _SelectedMathChannel; }
            set
            {
                if (value == _SelectedMathChannel)
                {
                    return;
                }
                _SelectedMathChannel = value;

                if (_SelectedMathChannel != null)
                {
                    // Every editor gets the report's current DatasetViewState children, copied
                    // into a list at the moment of selection.
                    var channels = _report.Children.OfType<DatasetViewState>().ToList();
                    // The first matching type test wins; for a channel of none of these types, or
                    // for null, SelectedMathChannelVM keeps its previous value.
                    if (_SelectedMathChannel is SingleMathChannel)
                    {
                        SelectedMathChannelVM = new SingleChannelMathChannelVM(_SelectedMathChannel as SingleMathChannel, channels);
                    }
                    else if (_SelectedMathChannel is HumidityRatioMathChannel)
                    {
                        SelectedMathChannelVM = new HumidityRatioMathChannelVM(_SelectedMathChannel as HumidityRatioMathChannel, channels);
                    }
                    else if (_SelectedMathChannel is DSViewStateMultiMathChannel)
                    {
                        SelectedMathChannelVM = new MultiChannelMathChannelVM(_SelectedMathChannel as DSViewStateMultiMathChannel, channels);
                    }
                }

                OnPropertyChanged("SelectedMathChannel");
                OnPropertyChanged("CanRemoveChannel");
            }
        }

        public RelayCommand ManageMathChannelsCommand
        {
            get { return _ManageMathChannelsCommand; }
            private set { _ManageMathChannelsCommand = value; }
        }

        public RelayCommand RemoveMathChannelCommand
        {
            get { return _RemoveMathChannelCommand; }
            private set { _RemoveMathChannelCommand = value; }
        }

        public ObservableCollection<ViewStateMathChannel> AvailableMathChannels
        {
            get
            {
                return _AvailableMathChannels; 
            }
            set
            {
                if (value == _AvailableMathChannels)
                    return;
                _AvailableMathChannels = value;
                OnPropertyChanged("AvailableMathChannels"); 
            }
        }

        public string Title
        {
            get { return _title; }
            private set { _title = value; }
        }

        public AveragingMode SelectedAveragingMode
        {
            get { return _SelectedAveragingMode; }
            set
            {
                if (value == _SelectedAveragingMode)
                {
                    return;
                }
                _SelectedAveragingMode = value;
                OnPropertyChanged("SelectedAveragingMode");
            }
        }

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

        #region Regular Function

        /// <summary>
        /// Updates the list in place rather than replacing it, so existing items and bindings to
        /// the collection stay put. The first pass appends report channels not yet listed, in
        /// report order; the second removes listed channels that are no longer in the report.
        /// outputs is a lazy query, so each Contains re-reads the report's children.
        /// </summary>
        private void UpdateMathChannels()
        {
            var outputs = _report.Children.OfType<ViewStateMathChannel>();

            ViewStateMathChannel test;
            foreach (ViewStateMathChannel ax in outputs)
            {
                test = ax; 
                if (!AvailableMathChannels.Contains(test))
                    AvailableMathChannels.Add(test);
            }

            // ToArray takes a snapshot, because removing from the ObservableCollection while
            // enumerating it would throw.
            foreach (ViewStateMathChannel ax in AvailableMathChannels.ToArray())
            {
                if (!outputs.Contains(ax))
                    AvailableMathChannels.Remove(ax); 
            }
        }

        /// <summary>
        /// Serves as the remove command's can-execute check: something must be listed and selected.
        /// </summary>
        bool CanRemoveChannel(object a)
        {
            return AvailableMathChannels.Count > 0 && SelectedMathChannel != null; 
        }

        void DoRemoveChannel(object a)
        {
            // The audit text below reads SelectedMathChannel.Title, so the selection must not
            // change until after it is written.
            _report.Children.Remove(SelectedMathChannel);

            LORRIRIA.Security.Secure.WriteToAuditTrail(String.Format(LORRIRIA.Properties.AuditTrailRes.RemovedMathChannelFromReportFormat, SelectedMathChannel.Title, _report.Title)); 

           
            AvailableMathChannels.Remove(SelectedMathChannel);
            // Selection moves to the first remaining channel, or to null when none remain; the
            // setter then builds that channel's editor.
            SelectedMathChannel = AvailableMathChannels.FirstOrDefault(); 
        }

        /// <summary>
        /// When the command parameter is a Window it becomes the dialog owner; any other value
        /// leaves the dialog unowned. For each chosen template a clone is added, the list is
        /// resynced and the clone is selected, so after several picks the last one ends up
        /// selected.
        /// </summary>
        void DoAddChannel(object obj)
        {
            Window owner = obj as Window;

            LORRIRIA.Controls.ListSelectionDialog listSelectionDialog = new LORRIRIA.Controls.ListSelectionDialog(_AllMathChannels, LORRIRIA.Properties.Resources.AddMathChannel, true);

            if (owner != null)
            {
                listSelectionDialog.Owner = owner;
            }

            if (listSelectionDialog.ShowDialog().Value)
            {
                foreach (ViewStateMathChannel ax in listSelectionDialog.SelectedItems.OfType<ViewStateMathChannel>())
                {
                    // Cloning puts a separate object into the report on every add instead of the
                    // shared template.
                    var channel = ax.Clone();

                    _report.Children.Add(channel);
                    UpdateMathChannels(); 

                    SelectedMathChannel = channel;

                    LORRIRIA.Security.Secure.WriteToAuditTrail(String.Format(LORRIRIA.Properties.AuditTrailRes.AddedMathChannelToReport, channel.Title, _report.Title)); 
                }
            }
        } 


        #endregion 

    }
}
