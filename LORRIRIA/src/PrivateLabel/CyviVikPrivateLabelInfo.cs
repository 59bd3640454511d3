using System.Collections;
using System.Collections.Generic;
using System.Windows;
using MTCommon;
using LORRIRIA.PrivateLabel;

namespace LORRIRIA.PrivateLabel
{
    /// <summary>
    /// Provides private labeling details to be used when compiled as CyviVik.
    /// </summary>
    public sealed partial class CyviVikPrivateLabelInfo : PrivateLabelInfo
    {
        /// <summary>
        /// The singleton instance of this class.
        /// </summary>
        private static readonly CyviVikPrivateLabelInfo instance;

        private static readonly string interfaceNameUSB = "USB";
        private static readonly string interfaceNameUSBPro = "USB Pro";
        private static readonly string interfaceNameSerial = "Serial";
        private static readonly string sensorNameDesiccant = "Desiccant Sensor";

        /// <summary>
        /// Creates the singleton instance.
        /// </summary>
        static CyviVikPrivateLabelInfo()
        {
            instance = new CyviVikPrivateLabelInfo();
        }

        /// <summary>
        /// Gets the singleton instance of this class.
        /// </summary>
        public static CyviVikPrivateLabelInfo Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Gets the name of the private labeled executable (without the '.exe' extension).
        /// </summary>
        public override string ExeName
        {
            get { return "LogManager"; }
        }

        /// <summary>
        /// Gets the company code of the private labeled application.
        /// </summary>
        public override string CompanyCode
        {
            get { return "ST"; }
        }

        /// <summary>
        /// Populates the lookup table for label overrides for interface labels.
        /// </summary>
        protected override void PopulateInterfaceLabels(IDictionary labels)
        {
            // Both USB interfaces map to the same alias; IDictionary.Add throws if a key is
            // repeated.
            labels.Add(interfaceNameUSB, interfaceNameSerial);
            labels.Add(interfaceNameUSBPro, interfaceNameSerial);
        }

        /// <summary>
        /// Defines this instance's device labeling description.
        /// </summary>
        /// <param name="labels">A dictionary of <see cref="VelleNix.Device.DeviceModel"/> to 
        /// <see cref="DeviceLabelingInfo"/> to populate with the private labeling details for 
        /// the supported devices.</param>
        protected override void PopulateDeviceLabeling(IDictionary labels)
        {
            // Runs from the base constructor, so sensorNameDesiccant must already be set by a
            // static or field initializer at this point. The name passed here is the default name,
            // and the callback sets it on the device as well.
            labels.Add(VelleNix.Device.DeviceModel.HTXProbe, new DeviceLabelingInfo(sensorNameDesiccant, (device) =>
            {
                device.SetName(sensorNameDesiccant);
                device.SetDescription(Properties.PrivateLabelRes.PulseDescCyviVik);
                // Returning true marks the device as labeled and supported.
                return true;
            }));
            labels.Add(VelleNix.Device.DeviceModel.HTXWandQ42, new DeviceLabelingInfo(sensorNameDesiccant, (device) =>
            {
                device.SetName(sensorNameDesiccant);
                device.SetDescription(Properties.PrivateLabelRes.PulseDescCyviVik);
                return true;
            }));
        }
    }
}
