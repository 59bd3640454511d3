/*
 * Builds the list of workflow targets a user can choose from and tracks the chosen one. The
 * constructor fills an observable list with an all-devices entry and one entry per device passing
 * IsMine. It then places that list and a trailing WorkFlowTargetSelection item in a composite
 * collection for binding. Picking that selection item opens a device dialog and turns its result
 * into a target. The setter reuses an equal entry or appends a new one, then posts the final
 * choice back through the dispatcher.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using VelleNix;
using MTCommon.Extensions;
using ObdaLio;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Workflows.WorkFlowTargets;
using Application = System.Windows.Application;

namespace LORRIRIA.Workflows.VMs
{
    public class WorkFlowTargetVM : ViewModelViewServiceBase
    {
        private readonly AddManyObservableCollection<WorkFlowTarget> _deviceTargets;
        private CompositeCollection _AvailableTargets;

        public WorkFlowTargetVM(ViewService service, WorkFlowTarget sourceTarget) : base(service)
        {
            AvailableTargets = new CompositeCollection();

            _deviceTargets = new AddManyObservableCollection<WorkFlowTarget>();
            // The all-devices entry goes in first, so when no source target is given,
            // FirstOrDefault below selects it.
            _deviceTargets.Add(new AllDevicesWorkFlowTarget());

			var deviceList = DeviceManager.Devices
				.Where(a => ExtensionMethods.IsMine(a))
				.Select(a => new DeviceAndSerialWorkFlowTarget(a));

			_deviceTargets.AddMany(deviceList);

            if (sourceTarget != null)
            {
                // Matching uses Equals. A source equal to a listed target selects the listed
                // instance; otherwise the source is appended, so the selected target is always
                // present in the list.
                var customTarget = _deviceTargets.FirstOrDefault(a => a.Equals(sourceTarget));
                if (customTarget != null)
                {
                    SelectedTarget = customTarget;
                }
                else
                {
                    _deviceTargets.Add(sourceTarget);
                    SelectedTarget = sourceTarget;
                }
            }
            else
            {
                SelectedTarget = _deviceTargets.FirstOrDefault();
            }

            // The composite holds the live device list through a CollectionContainer, so targets
            // the dialog adds later appear in the bound list, always ahead of the single selection
            // entry.
            var targetCollection = new CollectionContainer();
            targetCollection.Collection = _deviceTargets;
            AvailableTargets.Add(targetCollection);
            AvailableTargets.Add(new WorkFlowTargetSelection());
        }

        public CompositeCollection AvailableTargets
        {
            get { return _AvailableTargets; }
            private set { _AvailableTargets = value; }
        }

        private WorkFlowTarget _SelectedTarget;

        public WorkFlowTarget SelectedTarget
        {
            get { return _SelectedTarget; }
            set
            {
                if (value == _SelectedTarget)
                    return;
                var oldValue = _SelectedTarget;
                // While the dialog is open, the field holds the selection entry. oldValue keeps
                // the previous target for seeding the dialog and for restoring it on cancel.
                _SelectedTarget = value;
                //Show dialog
                if (value is WorkFlowTargetSelection)
                {
                    var deviceDialog = new DeviceSelectionDialog();
                    // The dialog is seeded with the model of the previous target when that target
                    // carries one, so reopening it starts from the last choice.
                    if (oldValue is DeviceTypeWorkFlowTarget)
                    {
                        deviceDialog.Model = (oldValue as DeviceTypeWorkFlowTarget).DeviceModel;
                    }
                    else if (oldValue is DeviceAndSerialWorkFlowTarget)
                    {
                        deviceDialog.Model = (oldValue as DeviceAndSerialWorkFlowTarget).Model;
                    }
                    WorkFlowTarget newSelection;
                    if (ViewService.ShowDialog(deviceDialog) == true)
                    {
                        WorkFlowTarget selection;
                        // UseSerial is checked before UseID, so if both are set, the
                        // model-and-serial target wins. With neither set, the target covers the
                        // model alone.
                        if (deviceDialog.UseSerial)
                        {
                            selection = new DeviceAndSerialWorkFlowTarget(deviceDialog.Model, deviceDialog.Serial);
                        }
                        else if (deviceDialog.UseID)
                        {
                            // The logger picked by the ID the dialog took
                            selection = new DeviceIDWorkFlowTarget() { DeviceID = deviceDialog.ID };
                        }
                        else
                        {
                            selection = new DeviceTypeWorkFlowTarget(deviceDialog.Model);
                        }
                        // The Equals lookup keeps duplicates out of the list: choosing a target
                        // that is already listed reselects that entry instead of adding a copy.
                        newSelection = _deviceTargets.FirstOrDefault(a => a.Equals(selection));
                        if (newSelection == null)
                        {
                            _deviceTargets.Add(selection);
                            newSelection = selection;
                        }
                    }
                    else
                    {
                        // On cancel, the previous target is restored rather than leaving the
                        // selection entry chosen.
                        newSelection = oldValue;
                    }

                    // The field is reset and the change is raised later, at ContextIdle priority,
                    // rather than at once. This lets bindings see the final choice after the
                    // current set has returned; until then the getter still returns the selection
                    // entry.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => { _SelectedTarget = newSelection; OnPropertyChanged("SelectedTarget"); }), DispatcherPriority.ContextIdle, null);
                }
                else
                {
                    // Ordinary targets notify at once with no dialog or deferral.
                    OnPropertyChanged("SelectedTarget");
                }

            }
        }
    }
}
