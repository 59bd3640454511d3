/*
 * Defines a workflow target that selects devices by model. Setting DeviceModel looks up a display
 * name from the private-label labeling information and raises change notifications for both the
 * model and ModelString, so Name and ModelString follow the model. Serialization stores only the
 * model, and the deserialization constructor restores it through the same setter so the display
 * name is rebuilt. Matching, similarity and equality all compare models.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

using VelleNix;

using LORRIRIA.PrivateLabel;

namespace LORRIRIA.Workflows.WorkFlowTargets
{
    [Serializable]
    public partial class DeviceTypeWorkFlowTarget : WorkFlowTarget, IEquatable<DeviceTypeWorkFlowTarget>
    {
        private const string DeviceModelPropertyString = "DeviceModel";

        /// <summary>
        /// Runs once before the type is first used, so every instance shares the same
        /// supported-device map in Devices.
        /// </summary>
        static DeviceTypeWorkFlowTarget()
        {
            Devices = PrivateLabel.PrivateLabel.LabelingInformation.GetSupportedDevicesList();
        }

        #region Construction

        protected DeviceTypeWorkFlowTarget(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            foreach (SerializationEntry entry in info)
            {
                // Entries are matched by name, so a stream without a DeviceModel entry leaves the
                // model at its default value.
                if (entry.Name == nameof(DeviceModel))
                {
                    DeviceModel = (Device.DeviceModel)info.GetValue(entry.Name, typeof(Device.DeviceModel));
                }
            }
        }

        #endregion

        #region Private Variables

        public static Dictionary<Device.DeviceModel, string> Devices { get; private set; }

        private string _modelName;

        private Device.DeviceModel _DeviceModel;

        #endregion

        #region Public Properties
        public override string Name
        {
            get { return string.Format(LORRIRIA.Properties.WorkflowsRes.TypeTargetNameFormat, this._modelName); }
        }

        public string ModelString
        {
            get { return this._modelName; }
        }

        public Device.DeviceModel DeviceModel
        {
            get
            {
                return this._DeviceModel;
            }
            set
            {
                // Returning early on an unchanged value skips the display-name lookup and avoids
                // raising notifications that report no change.
                if (value == this._DeviceModel)
                    return;
                this._DeviceModel = value;
                this._modelName = PrivateLabel.PrivateLabel.LabelingInformation.GetDefaultDeviceName(value);

                this.OnPropertyChanged(DeviceTypeWorkFlowTarget.DeviceModelPropertyString);
                this.OnPropertyChanged(nameof(ModelString));

            }
        }
        #endregion

        #region Public Methods

        public override bool IncludeInRule(Device d)
        {
            // A device is included only when its reported model equals this target's model
            // exactly.
            return d.ModelInformation.Model == DeviceModel;
        }

        public override string GetDescription()
        {
            return Name;
        }

        public override WorkFlowTarget Clone()
        {
            return new DeviceTypeWorkFlowTarget(DeviceModel);
        }


        public override bool IsSimilar(WorkFlowTarget target)
        {
            // An all-devices target counts as similar to any model target, and a serial-specific
            // target below is similar whenever its model matches, whatever its serial.
            if (target is AllDevicesWorkFlowTarget)
                return true;

            if (target is DeviceTypeWorkFlowTarget && (target as DeviceTypeWorkFlowTarget).DeviceModel == this.DeviceModel)
            {
                return true;
            }
            if ((target is DeviceAndSerialWorkFlowTarget) && (target as DeviceAndSerialWorkFlowTarget).Model == this.DeviceModel)
            {
                return true;
            }

            return false;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The model is written under the same name that the deserialization constructor looks
            // for.
            info.AddValue(nameof(DeviceModel), DeviceModel);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DeviceTypeWorkFlowTarget);
        }

        public bool Equals(DeviceTypeWorkFlowTarget other)
        {
            // A null or non-matching type gives false, and two targets with the same model are
            // equal.
            return !(other is null) && DeviceModel == other.DeviceModel;
        }
        #endregion
    }
}
