/*
 * Backs a target picker: an all-devices target, one device-and-serial target per device the app
 * owns, then a single WorkFlowTargetSelection entry. Choosing that entry opens a device selection
 * dialog, and the result becomes a concrete target. It is reused if an equal one is listed or
 * appended otherwise, then selected, while cancelling restores the previous target.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using LORRIRIA.Helper_Classes;
using LORRIRIA.Workflows.WorkFlowTargets;
using System.Windows;
using System.Windows.Data;
using MTCommon.Extensions;
using CommunicationLib.MessageEventArgs;
using System.Windows.Threading;
using LORRIRIA.Properties;
using VelleNix;

namespace LORRIRIA.Workflows.VMs
{
    public class WorkFlowTargetVM : ViewModelViewServiceBase
    {
        /// <summary>
        /// Holds the real targets; it is observable, so targets added after a dialog appear in the
        /// CompositeCollection through its CollectionContainer.
        /// </summary>
        private readonly ObservableCollection<WorkFlowTarget> _deviceTargets; 

        #region PUBLIC PROPERTIES

        private CompositeCollection _availableTargets;
        public CompositeCollection AvailableTargets 
        {
            get { return _availableTargets; }
            private set { _availableTargets = value; }
        }

        private WorkFlowTarget _SelectedTarget;
        public WorkFlowTarget SelectedTarget
        {
            get { return _SelectedTarget; }
            set
            {
                if (value == _SelectedTarget)
                    return;

                WorkFlowTarget prevValue = _SelectedTarget;

                // The field briefly holds the WorkFlowTargetSelection itself with no notification
                // raised; the real value arrives in the queued callback.
                _SelectedTarget = value;

                if (value is WorkFlowTargetSelection)
                {
                    DeviceSelectionDialog selectDlg = new DeviceSelectionDialog();
                    // The dialog is pre-filled with the previous target's model when that was a
                    // device-type or device-and-serial target; otherwise Model is left as the
                    // dialog sets it.
                    if (prevValue is DeviceTypeWorkFlowTarget)
                        selectDlg.Model = (prevValue as DeviceTypeWorkFlowTarget).DeviceModel;
                    else if (prevValue is DeviceAndSerialWorkFlowTarget)
                        selectDlg.Model = (prevValue as DeviceAndSerialWorkFlowTarget).Model;

                    WorkFlowTarget newSelection;
                    if (ViewService.ShowDialog(selectDlg) == true)
                    {
                        WorkFlowTarget newTarget;

                        if (selectDlg.UseSerial)
                            newTarget = new DeviceAndSerialWorkFlowTarget(selectDlg.Model, selectDlg.Serial);
                        else
                            newTarget = new DeviceTypeWorkFlowTarget(selectDlg.Model);

                        // Equality decides reuse, so picking a model and serial equal to an
                        // existing entry selects that entry instead of adding a second copy.
                        newSelection = _deviceTargets.FirstOrDefault(a => a.Equals(newTarget));

                        if (newSelection == null)
                        {
                            _deviceTargets.Add(newTarget);
                            newSelection = newTarget;
                        }
                    }
                    else
                        newSelection = prevValue;

                    //### The ComboBox is ugly when binding to a CompositeCollection.  When setting its back to selecting
                    //### a selection item, you get an ugly ComboBoxItem.  This queues up the request for the idle cycle so
                    //### the combobox can visually update correctly before we “change” the source data
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _SelectedTarget = newSelection;
                        OnPropertyChanged("SelectedTarget");
                    }), DispatcherPriority.ContextIdle, null);
                }
                else
                    OnPropertyChanged("SelectedTarget");
            }
        }

        #endregion

        #region CONSTRUCTORS

        public WorkFlowTargetVM(ViewService service, WorkFlowTarget sourceTarget)
            : base(service)
        {
            AvailableTargets = new CompositeCollection();
            _deviceTargets = new ObservableCollection<WorkFlowTarget>();
            _deviceTargets.Add(new AllDevicesWorkFlowTarget());

            // Only devices for which IsMine returns true become entries; with two such devices the
            // list is the all-devices target followed by those two.
            var list = App.Devices.Where(a => a.IsMine()).Select(a => new DeviceAndSerialWorkFlowTarget(a));
            _deviceTargets.AddMany(list);

            if (sourceTarget != null)
            {
                //Special handling of device instance
                WorkFlowTarget actualTrigger = _deviceTargets.FirstOrDefault(a => a.Equals(sourceTarget));

                // An equal entry replaces the source, so the selection is the very instance the
                // list holds; an unmatched source is appended first so it can be selected.
                if (actualTrigger != null)
                    SelectedTarget = actualTrigger;
                else
                {
                    _deviceTargets.Add(sourceTarget);
                    SelectedTarget = sourceTarget;
                }
            }
            else
                SelectedTarget = _deviceTargets.FirstOrDefault();

            CollectionContainer cc = new CollectionContainer();
            cc.Collection = _deviceTargets;

            // The selection entry is added after the container, so it stays below every device
            // target, including ones added later.
            AvailableTargets.Add(cc);
            AvailableTargets.Add(new WorkFlowTargetSelection());
        }
        #endregion
    }
}
