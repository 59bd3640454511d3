/*
 * Picks devices by model for a workflow rule: a device is included when its reported model equals
 * the stored DeviceModel. The DeviceModel setter keeps the model and its default display name in
 * step and raises change notices for both the model and Name, and both constructors set the model
 * through it. Serialization writes only the model, and the name is rebuilt from the labeling
 * information when the setter runs on load. Cloning and equality use the model alone.
 */
using System;
using System.Collections.Generic;

using LORRIRIA.PrivateLabel.Enums;
using LORRIRIA.Utility.Extensions;

using Newtonsoft.Json.Linq;

using Device = VelleNix.Device;
using DeviceModel = VelleNix.Device.DeviceModel;

namespace LORRIRIA.Workflows.WorkFlowTargets
{
    [Serializable]
    public class DeviceTypeWorkFlowTarget : WorkFlowTarget, IEquatable<DeviceTypeWorkFlowTarget>
    {
        #region Static Variables

        const string DeviceModelPropertyString = "DeviceModel";
        #endregion
        #region Static Properties

        /// <summary>
        /// Built once, when the type is first used, from the labeling information's list of
        /// supported models.
        /// </summary>
        public static Dictionary<DeviceModel, string> Devices { get; private set; } = LORRIRIA.PrivateLabel.PrivateLabel.LabelingInformation.GetSupportedDevicesList();
        #endregion

        #region Instance Variables

        private string _modelName;
        private DeviceModel _DeviceModel;
        #endregion

        #region Instance Properties

        public override string Name
        {
            get { return string.Format(Properties.WorkflowsRes.TypeTargetNameFormat, _modelName); }
        }
        public string ModelString
        {
            get { return _modelName; }
        }
        public DeviceModel DeviceModel
        {
            get
            {
                return _DeviceModel;
            }
            set
            {
                // Setting the current model again raises no notices. A new instance given the
                // enum's default value also returns here, so _modelName stays null until a
                // different model is set.
                if (value == _DeviceModel)
                {
                    // No added value at throwing an exception here.
                    return;
                }

                _DeviceModel = value;
                _modelName = LORRIRIA.PrivateLabel.PrivateLabel.LabelingInformation.GetDefaultDeviceName(value);

                OnPropertyChanged(DeviceModelPropertyString);
                OnPropertyChanged(nameof(Name));
            }
        }
        #endregion

        #region Constructors
        public DeviceTypeWorkFlowTarget(DeviceModel model)
        {
            DeviceModel = model;
        }

        protected DeviceTypeWorkFlowTarget(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // Only the entry stored under DeviceModelPropertyString is read and others are
            // ignored; if it is absent, the model keeps its default value.
            foreach (System.Runtime.Serialization.SerializationEntry e in info)
            {
                if (e.Name == DeviceModelPropertyString)
                {
                    DeviceModel = (DeviceModel)info.GetValue(e.Name, typeof(DeviceModel));
                }
            }
        }
        #endregion

        #region Instance Methods
        public override bool IncludeInRule(Device d) => d.ModelInformation.Model == DeviceModel;

        public override string GetDescription() => Name;
        public override WorkFlowTarget Clone() => new DeviceTypeWorkFlowTarget(DeviceModel);
        /// <summary>
        /// Targets whose scopes overlap count as similar: any all-devices target, or a type or
        /// device-and-serial target with the same model.
        /// </summary>
        public override bool IsSimilar(WorkFlowTarget target) => target is AllDevicesWorkFlowTarget ||
                                                                    (target is DeviceTypeWorkFlowTarget && (target as DeviceTypeWorkFlowTarget).DeviceModel == DeviceModel) ||
                                                         (target is DeviceAndSerialWorkFlowTarget && (target as DeviceAndSerialWorkFlowTarget).Model == DeviceModel);

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue(DeviceModelPropertyString, DeviceModel);
        }

        public override bool Equals(object obj)
        {
            // An object of any other type, or null, becomes null through the cast, so the typed
            // overload returns false.
            return Equals(obj as DeviceTypeWorkFlowTarget);
        }

        public bool Equals(DeviceTypeWorkFlowTarget other)
        {
            if (other == null)
            {
                return false;
            }

            return DeviceModel == other.DeviceModel;
        }
        #endregion
    }
}
