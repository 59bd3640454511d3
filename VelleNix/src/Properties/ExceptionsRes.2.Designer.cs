#region Statements

using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

#endregion

namespace VelleNix.Properties
{
    /// <summary>
    /// Strongly typed access to the localized exception messages.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class ExceptionsRes
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new CustomResourceManager(ProtectedStrings.Get(379504805), typeof(ExceptionsRes).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AnErrorOccurredDuringRealTimeLogging => ResourceManager.GetString(ProtectedStrings.Get(379504858), resourceCulture);
        internal static string CannotChangeStopDateWhileRunning => ResourceManager.GetString(ProtectedStrings.Get(379504881), resourceCulture);
        internal static string CannotChangeStopReadingWhileRunning => ResourceManager.GetString(ProtectedStrings.Get(379504680), resourceCulture);
        internal static string CannotConvertTCTypeToTempFormat => ResourceManager.GetString(ProtectedStrings.Get(379504734), resourceCulture);
        internal static string CannotConvertUnitArgCountFormat => ResourceManager.GetString(ProtectedStrings.Get(379504760), resourceCulture);
        internal static string CannotConvertUnitArgTypeMismatchFormat => ResourceManager.GetString(ProtectedStrings.Get(379505042), resourceCulture);
        internal static string CannotConvertUnitFormat => ResourceManager.GetString(ProtectedStrings.Get(379505095), resourceCulture);
        internal static string CannotCustomizeNameOfNonCustomizableChannel => ResourceManager.GetString(ProtectedStrings.Get(379505129), resourceCulture);
        internal static string CannotToggleNonToggleableChannel => ResourceManager.GetString(ProtectedStrings.Get(379504919), resourceCulture);
        internal static string CommandFailedFormat => ResourceManager.GetString(ProtectedStrings.Get(379504974), resourceCulture);
        internal static string ConfigurationLengthDoesNotMatch => ResourceManager.GetString(ProtectedStrings.Get(379504980), resourceCulture);
        internal static string ConfigurationTimedOut => ResourceManager.GetString(ProtectedStrings.Get(379505294), resourceCulture);
        internal static string CRCTypeNotSupported => ResourceManager.GetString(ProtectedStrings.Get(379505298), resourceCulture);
        internal static string DeviceAlreadyInRealTime => ResourceManager.GetString(ProtectedStrings.Get(379505336), resourceCulture);
        internal static string DeviceAlreadyStarted => ResourceManager.GetString(ProtectedStrings.Get(379505370), resourceCulture);
        internal static string DeviceCannotBeResetWhileBusy => ResourceManager.GetString(ProtectedStrings.Get(379505377), resourceCulture);
        internal static string DeviceCannotBeResetWhileRunningInRealtime => ResourceManager.GetString(ProtectedStrings.Get(379505180), resourceCulture);
        internal static string DeviceDisconnected => ResourceManager.GetString(ProtectedStrings.Get(379505228), resourceCulture);
        internal static string DeviceDoesNotHaveADisplay => ResourceManager.GetString(ProtectedStrings.Get(379505237), resourceCulture);
        internal static string DeviceDoesNotHaveAPowerStatus => ResourceManager.GetString(ProtectedStrings.Get(379505269), resourceCulture);
        internal static string DeviceDoesNotHaveAPushbutton => ResourceManager.GetString(ProtectedStrings.Get(379505553), resourceCulture);
        internal static string DeviceDoesNotHavePasswordCapabilites => ResourceManager.GetString(ProtectedStrings.Get(379505612), resourceCulture);
        internal static string DeviceDoesNotSupportStopDate => ResourceManager.GetString(ProtectedStrings.Get(379505635), resourceCulture);
        internal static string DeviceDoesNotSupportStopReading => ResourceManager.GetString(ProtectedStrings.Get(379505438), resourceCulture);
        internal static string DeviceDoesNotSupportTriggering => ResourceManager.GetString(ProtectedStrings.Get(379505464), resourceCulture);
        internal static string DeviceExceptionOccurredFormat => ResourceManager.GetString(ProtectedStrings.Get(379505493), resourceCulture);
        internal static string DeviceHasNoThermocoupleChannels => ResourceManager.GetString(ProtectedStrings.Get(379505521), resourceCulture);
        internal static string DeviceIOFailed => ResourceManager.GetString(ProtectedStrings.Get(379516075), resourceCulture);
        internal static string DeviceIsNotClaimedByThisComputer => ResourceManager.GetString(ProtectedStrings.Get(379516084), resourceCulture);
        internal static string DeviceMustBeStoppedBeforeDownload => ResourceManager.GetString(ProtectedStrings.Get(379516143), resourceCulture);
        internal static string DeviceNotFound => ResourceManager.GetString(ProtectedStrings.Get(379515911), resourceCulture);
        internal static string DeviceNotReady => ResourceManager.GetString(ProtectedStrings.Get(379515920), resourceCulture);
        internal static string DeviceNotRecognizedFormat => ResourceManager.GetString(ProtectedStrings.Get(379515965), resourceCulture);
        internal static string DeviceTypeNotSupported => ResourceManager.GetString(ProtectedStrings.Get(379515997), resourceCulture);
        internal static string DidnTUpdatePort => ResourceManager.GetString(ProtectedStrings.Get(379516030), resourceCulture);
        internal static string EngUnitConversionNotSupported => ResourceManager.GetString(ProtectedStrings.Get(379516296), resourceCulture);
        internal static string ExistingFirmwareIsNewer => ResourceManager.GetString(ProtectedStrings.Get(379516324), resourceCulture);
        internal static string FailedToCommunicateWithBootloader => ResourceManager.GetString(ProtectedStrings.Get(379516358), resourceCulture);
        internal static string FailedToSendDataToBootloader => ResourceManager.GetString(ProtectedStrings.Get(379516414), resourceCulture);
        internal static string FileCorrupt => ResourceManager.GetString(ProtectedStrings.Get(379516189), resourceCulture);
        internal static string FileNameTooLong => ResourceManager.GetString(ProtectedStrings.Get(379516203), resourceCulture);
        internal static string FirmwareCannotBeAppliedToDeviceType => ResourceManager.GetString(ProtectedStrings.Get(379516213), resourceCulture);
        internal static string FirmwareRevisionNotSupportedFormat => ResourceManager.GetString(ProtectedStrings.Get(379516267), resourceCulture);
        internal static string FirmwareRevisionRequiredToApplyUpgradeFormat => ResourceManager.GetString(ProtectedStrings.Get(379516544), resourceCulture);
        internal static string FirmwareUpdatingNotSupported => ResourceManager.GetString(ProtectedStrings.Get(379516623), resourceCulture);
        internal static string FirmwareUpgradingUnavailableInWirelessMode => ResourceManager.GetString(ProtectedStrings.Get(379516650), resourceCulture);
        internal static string FunctionNotSupported => ResourceManager.GetString(ProtectedStrings.Get(379516443), resourceCulture);
        internal static string GainCannotBeZero => ResourceManager.GetString(ProtectedStrings.Get(379516478), resourceCulture);
        internal static string GlobalDataError => ResourceManager.GetString(ProtectedStrings.Get(379516489), resourceCulture);
        internal static string IncompatibleFirmwareImage => ResourceManager.GetString(ProtectedStrings.Get(379516499), resourceCulture);
        internal static string IncompatibleFirmwareRevision => ResourceManager.GetString(ProtectedStrings.Get(379516531), resourceCulture);
        internal static string IncorrectTibboAnnouncePacket => ResourceManager.GetString(ProtectedStrings.Get(379516846), resourceCulture);
        internal static string InvalidBaudrate => ResourceManager.GetString(ProtectedStrings.Get(379516877), resourceCulture);
        internal static string InvalidChecksum => ResourceManager.GetString(ProtectedStrings.Get(379516887), resourceCulture);
        internal static string InvalidHandle => ResourceManager.GetString(ProtectedStrings.Get(379516897), resourceCulture);
        internal static string InvalidMemorySize => ResourceManager.GetString(ProtectedStrings.Get(379516685), resourceCulture);
        internal static string InvalidModelInformation => ResourceManager.GetString(ProtectedStrings.Get(379516693), resourceCulture);
        internal static string InvalidParameter => ResourceManager.GetString(ProtectedStrings.Get(379516727), resourceCulture);
        internal static string InvalidRequestLength => ResourceManager.GetString(ProtectedStrings.Get(379516766), resourceCulture);
        internal static string InvalidRevision => ResourceManager.GetString(ProtectedStrings.Get(379516773), resourceCulture);
        internal static string InvalidRFC1000FirmwareVersion => ResourceManager.GetString(ProtectedStrings.Get(379515023), resourceCulture);
        internal static string InvalidSerialNumber => ResourceManager.GetString(ProtectedStrings.Get(379515051), resourceCulture);
        internal static string IOPending => ResourceManager.GetString(ProtectedStrings.Get(379515057), resourceCulture);
        internal static string LoginRejected => ResourceManager.GetString(ProtectedStrings.Get(379515073), resourceCulture);
        internal static string LongAddressesDoNotMatch => ResourceManager.GetString(ProtectedStrings.Get(379515117), resourceCulture);
        internal static string NameCannotBeLongerThan8Characters => ResourceManager.GetString(ProtectedStrings.Get(379514895), resourceCulture);
        internal static string PasswordCannotBeLongerThan8Characters => ResourceManager.GetString(ProtectedStrings.Get(379514919), resourceCulture);
        internal static string PortNotFound => ResourceManager.GetString(ProtectedStrings.Get(379514971), resourceCulture);
        internal static string RangeNotSupported => ResourceManager.GetString(ProtectedStrings.Get(379514982), resourceCulture);
        internal static string ReadError => ResourceManager.GetString(ProtectedStrings.Get(379515278), resourceCulture);
        internal static string ReadTimeout => ResourceManager.GetString(ProtectedStrings.Get(379515294), resourceCulture);
        internal static string RealTimeNotSupported => ResourceManager.GetString(ProtectedStrings.Get(379515308), resourceCulture);
        internal static string ReceivedDataIsTooLargeToProcess => ResourceManager.GetString(ProtectedStrings.Get(379515315), resourceCulture);
        internal static string ResetError => ResourceManager.GetString(ProtectedStrings.Get(379515373), resourceCulture);
        internal static string RFCFirmwareRevisionIsNotSupported => ResourceManager.GetString(ProtectedStrings.Get(379515386), resourceCulture);
        internal static string RXQueueNotReady => ResourceManager.GetString(ProtectedStrings.Get(379515154), resourceCulture);
        internal static string SerialNumberNotFound => ResourceManager.GetString(ProtectedStrings.Get(379515196), resourceCulture);
        internal static string SettingsCannotBeChangedWhileRunning => ResourceManager.GetString(ProtectedStrings.Get(379515203), resourceCulture);
        internal static string StartDateDayLimitFormat => ResourceManager.GetString(ProtectedStrings.Get(379515257), resourceCulture);
        internal static string StartDateMustBeMoreThanTwoMinutesFromNow => ResourceManager.GetString(ProtectedStrings.Get(379515547), resourceCulture);
        internal static string StringTooLong => ResourceManager.GetString(ProtectedStrings.Get(379515594), resourceCulture);
        internal static string SystemErrorCodeIsPortOpen => ResourceManager.GetString(ProtectedStrings.Get(379515606), resourceCulture);
        internal static string ThermocoupleTypeNotSupported => ResourceManager.GetString(ProtectedStrings.Get(379515638), resourceCulture);
        internal static string TibboNotLoggedIn => ResourceManager.GetString(ProtectedStrings.Get(379515413), resourceCulture);
        internal static string UnableToDownloadFormat => ResourceManager.GetString(ProtectedStrings.Get(379515452), resourceCulture);
        internal static string UnableToEraseDevice => ResourceManager.GetString(ProtectedStrings.Get(379515457), resourceCulture);
        internal static string UnableToFindEndOfTriggerData => ResourceManager.GetString(ProtectedStrings.Get(379515495), resourceCulture);
        internal static string UnableToFindStartOfTriggerData => ResourceManager.GetString(ProtectedStrings.Get(379515778), resourceCulture);
        internal static string UnableToGetCalibrationReading => ResourceManager.GetString(ProtectedStrings.Get(379515839), resourceCulture);
        internal static string UnableToReadPacketFormat => ResourceManager.GetString(ProtectedStrings.Get(379515867), resourceCulture);
        internal static string UnableToResetDevice => ResourceManager.GetString(ProtectedStrings.Get(379515898), resourceCulture);
        internal static string UnableToRetrieveModelInformation => ResourceManager.GetString(ProtectedStrings.Get(379515648), resourceCulture);
        internal static string UnableToSetLaunchDateTimeZone => ResourceManager.GetString(ProtectedStrings.Get(379515707), resourceCulture);
        internal static string UnableToStartDevice => ResourceManager.GetString(ProtectedStrings.Get(379515735), resourceCulture);
        internal static string UnableToStartDeviceFormat => ResourceManager.GetString(ProtectedStrings.Get(379515773), resourceCulture);
        internal static string UnableToStartRealTimeHighReadingInterval => ResourceManager.GetString(ProtectedStrings.Get(379518109), resourceCulture);
        internal static string UnableToStopDevice => ResourceManager.GetString(ProtectedStrings.Get(379518156), resourceCulture);
        internal static string UnableToSynchronizeClock => ResourceManager.GetString(ProtectedStrings.Get(379518165), resourceCulture);
        internal static string UnableToToggleClock => ResourceManager.GetString(ProtectedStrings.Get(379518196), resourceCulture);
        internal static string UnableToToggleConfiguration => ResourceManager.GetString(ProtectedStrings.Get(379517978), resourceCulture);
        internal static string UnableToUpdateDeviceName => ResourceManager.GetString(ProtectedStrings.Get(379518008), resourceCulture);
        internal static string UnableToUpdateDHCPSetting => ResourceManager.GetString(ProtectedStrings.Get(379518043), resourceCulture);
        internal static string UnableToUpdateIPAddress => ResourceManager.GetString(ProtectedStrings.Get(379518075), resourceCulture);
        internal static string UnableToUpdateOwnerName => ResourceManager.GetString(ProtectedStrings.Get(379518365), resourceCulture);
        internal static string UnableToUpdatePassword => ResourceManager.GetString(ProtectedStrings.Get(379518399), resourceCulture);
        internal static string UnableToWakeDevice => ResourceManager.GetString(ProtectedStrings.Get(379518400), resourceCulture);
        internal static string UnableToWriteCalibration => ResourceManager.GetString(ProtectedStrings.Get(379518441), resourceCulture);
        internal static string UnableToWriteClock => ResourceManager.GetString(ProtectedStrings.Get(379518216), resourceCulture);
        internal static string UnableToWriteEngineeringUnit => ResourceManager.GetString(ProtectedStrings.Get(379518225), resourceCulture);
        internal static string UnableToWriteParameterFormat => ResourceManager.GetString(ProtectedStrings.Get(379518284), resourceCulture);
        internal static string UnableToWritePushbutton => ResourceManager.GetString(ProtectedStrings.Get(379518315), resourceCulture);
        internal static string UnableToWriteSerialNumber => ResourceManager.GetString(ProtectedStrings.Get(379518605), resourceCulture);
        internal static string UnableToWriteSettings => ResourceManager.GetString(ProtectedStrings.Get(379518637), resourceCulture);
        internal static string UnableToWriteStartDate => ResourceManager.GetString(ProtectedStrings.Get(379518641), resourceCulture);
        internal static string UnableToWriteStartDelay => ResourceManager.GetString(ProtectedStrings.Get(379518674), resourceCulture);
        internal static string UnableToWriteTimeZone => ResourceManager.GetString(ProtectedStrings.Get(379518708), resourceCulture);
        internal static string UnableToWriteTriggerEdge => ResourceManager.GetString(ProtectedStrings.Get(379518488), resourceCulture);
        internal static string UnableToWriteWrap => ResourceManager.GetString(ProtectedStrings.Get(379518523), resourceCulture);
        internal static string UnitIsReadOnly => ResourceManager.GetString(ProtectedStrings.Get(379518531), resourceCulture);
        internal static string UnrecognizedDeviceType => ResourceManager.GetString(ProtectedStrings.Get(379518572), resourceCulture);
        internal static string UnrecognizedFileVersion => ResourceManager.GetString(ProtectedStrings.Get(379518577), resourceCulture);
        internal static string UnrecognizedProvider => ResourceManager.GetString(ProtectedStrings.Get(379518867), resourceCulture);
        internal static string UnrecognizedResponse => ResourceManager.GetString(ProtectedStrings.Get(379518902), resourceCulture);
        internal static string USBPowerCannotBeAbove500 => ResourceManager.GetString(ProtectedStrings.Get(379518941), resourceCulture);
        internal static string WriteError => ResourceManager.GetString(ProtectedStrings.Get(379518972), resourceCulture);
        internal static string WriteTimedOut => ResourceManager.GetString(ProtectedStrings.Get(379518733), resourceCulture);
    }
}
