using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VelleNix.Configuration;
using VelleNix.Units;

namespace VelleNix
{
    public abstract partial class Device
    {
        /// <summary>
        /// Configuration parameters read from the configuration image of the device.
        /// </summary>
        internal ConfigParameterCollection ConfigParameters
        {
            get
            {
                CheckInitializeConfiguration();
                return _ConfigParameters;
            }
            set { _ConfigParameters = value; }
        }

        /// <summary>
        /// Builds a device that is not attached from its model information bytes and its
        /// configuration image (e.g. as read from a saved file).
        /// </summary>
        public static Device CreateVirtualDevice(byte[] modelInfo, byte[] configuration)
        {
            ModelInformation info = ModelInformation.ParseModelInformation(modelInfo);
            Device device = GetNewLogger(info, null, Command.GetCommandSet(info.Model));
            // The copy keeps the device apart from the caller's (or the original device's) bytes.
            device.UpdateConfigurationParameters((byte[])configuration.Clone());
            return device;
        }

        /// <summary>
        /// Builds a device that is not attached for <paramref name="model"/>, with the model's
        /// default model information and the factory configuration.
        /// </summary>
        public static Device CreateVirtualDevice(DeviceModel model)
        {
            ModelInformation info = ModelInformation.CreateDefaultModelInfo(model);
            Device device = GetNewLogger(info, null, Command.GetCommandSet(model));
            device.CheckInitializeConfiguration();
            device.InitializeDefaultConfiguration(true);
            device.ID = device.DefaultID;
            return device;
        }

        /// <summary>
        /// Builds a device that is not attached from its model number, ASCII revision, subtype and
        /// memory (in KB) as a file stores them, with the factory configuration.
        /// </summary>
        public static Device CreateVirtualDevice(int model, string revision, int subtype, string memory)
        {
            ModelInformation info = ModelInformation.ParseModelInformation(model, revision, subtype, memory);
            Device device = GetNewLogger(info, null, Command.GetCommandSet(info.Model));
            device.CheckInitializeConfiguration();
            device.InitializeDefaultConfiguration(true);
            device.ID = device.DefaultID;
            return device;
        }

        /// <summary>
        /// Two devices are the same device when they are of one model and hold the same
        /// serial number.
        /// </summary>
        public bool Equals(Device other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return GetType() == other.GetType() && string.Equals(SerialNumber, other.SerialNumber, StringComparison.Ordinal);
        }

        /// <summary>
        /// Logger model, as the model information a device sends names it. Models below 0x100
        /// (the 100, 110 and 124 series) fit the single model byte of the short model
        /// information; the others use the 2000-series layout. The numbers of the models are not
        /// in the tree: they are given here in order, inside those two ranges, and must be checked
        /// against the devices.
        /// </summary>
        public enum DeviceModel
        {
            Temp100 = 0x01,
            Temp101 = 0x02,
            RHTemp101 = 0x03,
            TC4000 = 0x04,
            Volt101 = 0x05,
            Process101 = 0x06,
            Pulse101 = 0x07,
            PRHTemp101 = 0x08,
            pHTemp101 = 0x09,
            RTDTemp101 = 0x0A,
            Event101 = 0x0B,
            State101 = 0x0C,
            CryoTemp = 0x0D,
            Temp1000 = 0x0E,
            Temp1000IS = 0x0F,
            RHTemp1000 = 0x10,
            RHTemp1000IS = 0x11,
            PRTemp1000 = 0x12,
            PRTemp1000IS = 0x13,
            SergeantTemp = 0x14,
            TempRetriever = 0x15,
            Level1000 = 0x16,
            TCTemp1000 = 0x17,
            Temp1000P = 0x18,
            PRTemp1000P = 0x19,
            Temp1000S = 0x1A,
            Temp1000FP = 0x1B,
            Temp110 = 0x1C,
            RHTemp110 = 0x1D,
            PRTemp110 = 0x1E,
            PRHTemp110 = 0x1F,
            TC110 = 0x20,
            RTDTemp110 = 0x21,
            Volt110 = 0x22,
            Process110 = 0x23,
            Bridge110 = 0x24,
            Pulse110 = 0x25,
            Event110 = 0x26,
            State110 = 0x27,
            PRTC110 = 0x28,
            PRTC210 = 0x29,
            Shock101 = 0x2A,
            Shock101EB = 0x2B,
            UltraShock = 0x2C,
            UltraShockEB = 0x2D,
            MicroTemp = 0x2E,
            MicroRHTemp = 0x2F,
            AFC = 0x0100,
            AV = 0x0101,
            AV3330 = 0x0102,
            BASO = 0x0103,
            BPS = 0x0104,
            BPS128 = 0x0105,
            BPS128T = 0x0106,
            BPST = 0x0107,
            BTI = 0x0108,
            BTTempLCD = 0x0109,
            BTTempRHLCD = 0x010A,
            BTTempRTDLCD = 0x010B,
            BTemp = 0x010C,
            BTempRH = 0x010D,
            BTempRTD = 0x010E,
            BX17 = 0x010F,
            Bridge101A = 0x0110,
            Bridge120 = 0x0111,
            CCBA = 0x0112,
            CCBV = 0x0113,
            CFRFrID11 = 0x0114,
            CFRFrID18 = 0x0115,
            CHT6B = 0x0116,
            CHT8B = 0x0117,
            CMBOO = 0x0118,
            CMBPRO = 0x0119,
            CO2013 = 0x011A,
            CO2EL = 0x011B,
            CTEMP = 0x011C,
            CTPuck = 0x011D,
            CTV = 0x011E,
            CryoTempR3 = 0x011F,
            CurrentB = 0x0120,
            CurrentC = 0x0121,
            CurrentCurrent = 0x0122,
            CurrentDevice = 0x0123,
            CurrentDeviceB = 0x0124,
            CurrentDisplay = 0x0125,
            CurrentDisplayB = 0x0126,
            CurrentDisplayC = 0x0127,
            CurrentDisplayD = 0x0128,
            CurrentX12 = 0x0129,
            CurrentX16 = 0x012A,
            CurrentX4 = 0x012B,
            CurrentX8 = 0x012C,
            DAQXP16 = 0x012D,
            DAQXP8 = 0x012E,
            DLWLData16 = 0x012F,
            DLWLData16Ext = 0x0130,
            DLWLData32 = 0x0131,
            DLWLDataM16Ext = 0x0132,
            DOU = 0x0133,
            DOUX = 0x0134,
            DTX250R = 0x0135,
            DisplayA = 0x0136,
            DisplayB = 0x0137,
            DisplayC = 0x0138,
            DisplayD = 0x0139,
            DisplayE = 0x013A,
            DisplayF = 0x013B,
            DisplayG = 0x013C,
            DisplayH = 0x013D,
            ECO = 0x013E,
            EF_TC = 0x013F,
            EVVIRIO = 0x0140,
            EVVIRIORH = 0x0141,
            EnviroHandheld = 0x0142,
            Event101A = 0x0143,
            GPIO = 0x0144,
            HOBOExt = 0x0145,
            HOBON23 = 0x0146,
            HOBON4 = 0x0147,
            HOBOPRO2 = 0x0148,
            HOBOTemp = 0x0149,
            HOBOU23 = 0x014A,
            HOBOU4 = 0x014B,
            HRUBlu = 0x014C,
            HTXProbe = 0x014D,
            HTXWandQ42 = 0x014E,
            HWU2000 = 0x014F,
            HiTemp140 = 0x0150,
            HiTemp140FR = 0x0151,
            HiTemp140M12 = 0x0152,
            HiTemp140M12TC = 0x0153,
            HiTemp140Mini = 0x0154,
            HiTemp140TC = 0x0155,
            HiTemp140X2_FP = 0x0156,
            HiTemp140X2_FP_PT = 0x0157,
            HiTemp140X2_TD_FP = 0x0158,
            HiTemp140X2_TD_PT = 0x0159,
            HiTemp140_FP = 0x015A,
            HiTemp150 = 0x015B,
            HiTemp150FP = 0x015C,
            LCBA1000 = 0x015D,
            LCBA420 = 0x015E,
            LCBV300 = 0x015F,
            LCS140 = 0x0160,
            LP200 = 0x0161,
            LP400 = 0x0162,
            Light101A = 0x0163,
            LoRaModule = 0x0164,
            LogGearUminiR2 = 0x0165,
            LogGearUminiR3 = 0x0166,
            LogMate200B2T = 0x0167,
            LogMate2Ch = 0x0168,
            LyoTemp = 0x0169,
            LyoTempR3 = 0x016A,
            MV = 0x016B,
            MVChoiceA23 = 0x016C,
            MVChoiceV23 = 0x016D,
            MX100 = 0x016E,
            MiWi = 0x016F,
            MicroRHTempR3 = 0x0170,
            MicroTempR4 = 0x0171,
            NOIN = 0x0172,
            NOUT = 0x0173,
            NP300P = 0x0174,
            NX200 = 0x0175,
            OT1000R2 = 0x0176,
            OctProAnalog = 0x0177,
            OctProAnalog20 = 0x0178,
            OctProAnalog8 = 0x0179,
            OctProAnalogS20 = 0x017A,
            OctProAnalogS20AnalogChannels = 0x017B,
            OctProAnalogS8 = 0x017C,
            OctProS8 = 0x017D,
            OctProcess = 0x017E,
            OctProcess2000 = 0x017F,
            OctRTD = 0x0180,
            OctRTD2000 = 0x0181,
            OctState = 0x0182,
            OctTCTemp2000V2 = 0x0183,
            OctTemp2000 = 0x0184,
            OctVolt = 0x0185,
            OctVolt2000 = 0x0186,
            PH3AS = 0x0187,
            PH3LS = 0x0188,
            PH3VS = 0x0189,
            PR100Series = 0x018A,
            PR140 = 0x018B,
            PR2000 = 0x018C,
            PRHTemp101A = 0x018D,
            PRHTemp2000 = 0x018E,
            PRTemp1001 = 0x018F,
            PRTemp1001Ex = 0x0190,
            PRTemp1001IS = 0x0191,
            PRTemp140 = 0x0192,
            PRTrans1000 = 0x0193,
            PRTrans1000IS = 0x0194,
            PUBE = 0x0195,
            PX1 = 0x0196,
            PX100 = 0x0197,
            PX209 = 0x0198,
            PX21x = 0x0199,
            PX2x = 0x019A,
            Pressure = 0x019B,
            PressureVoltage = 0x019C,
            Process101A = 0x019D,
            Pulse101A = 0x019E,
            QuadProcess = 0x019F,
            QuadProcess2000 = 0x01A0,
            QuadRTD = 0x01A1,
            QuadRTD2000 = 0x01A2,
            QuadState = 0x01A3,
            QuadTCTemp2000V2 = 0x01A4,
            QuadTemp2000 = 0x01A5,
            QuadVolt = 0x01A6,
            QuadVolt2000 = 0x01A7,
            RETUSB = 0x01A8,
            RETUSBN23 = 0x01A9,
            RETUSBN4 = 0x01AA,
            RF140 = 0x01AB,
            RFC1000 = 0x01AC,
            RFOTMiWi = 0x01AD,
            RFOTR2 = 0x01AE,
            RH500 = 0x01AF,
            RH504 = 0x01B0,
            RH5XXSERIES = 0x01B1,
            RHA = 0x01B2,
            RHAX = 0x01B3,
            RHChoiceA23 = 0x01B4,
            RHChoiceV23 = 0x01B5,
            RHHUB = 0x01B6,
            RHSergeantTemp = 0x01B7,
            RHT = 0x01B8,
            RHTSeries = 0x01B9,
            RHTemp1000Ex = 0x01BA,
            RHTemp1001 = 0x01BB,
            RHTemp1001IS = 0x01BC,
            RHTemp101A = 0x01BD,
            RHTemp2000 = 0x01BE,
            RHV = 0x01BF,
            RHVX = 0x01C0,
            RLLCD = 0x01C1,
            RLLED = 0x01C2,
            RSR150 = 0x01C3,
            RSR250 = 0x01C4,
            RTDProbe = 0x01C5,
            RTDTemp101A = 0x01C6,
            RTDTemp2000 = 0x01C7,
            RTDTempX12 = 0x01C8,
            RTDTempX16 = 0x01C9,
            RTDTempX4 = 0x01CA,
            RTDTempX8 = 0x01CB,
            RXW = 0x01CC,
            RXW420 = 0x01CD,
            RXWV = 0x01CE,
            RangeA = 0x01CF,
            RangeB = 0x01D0,
            RangeC = 0x01D1,
            RangeD = 0x01D2,
            RangeE = 0x01D3,
            RangeF = 0x01D4,
            SO2D = 0x01D5,
            SOX = 0x01D6,
            STAL = 0x01D7,
            STARH = 0x01D8,
            SX100Series = 0x01D9,
            SgTempV7 = 0x01DA,
            Shock300 = 0x01DB,
            State101A = 0x01DC,
            StrainGauge = 0x01DD,
            StrainGaugeB = 0x01DE,
            TC101A = 0x01DF,
            TC110XM = 0x01E0,
            TCD = 0x01E1,
            TCDL = 0x01E2,
            TCDLRTD = 0x01E3,
            TCProbe = 0x01E4,
            TCRange = 0x01E5,
            TCTemp2000 = 0x01E6,
            TCTempPressure = 0x01E7,
            TCTempX12 = 0x01E8,
            TCTempX16 = 0x01E9,
            TCTempX4 = 0x01EA,
            TCTempX8 = 0x01EB,
            THC = 0x01EC,
            THChoice = 0x01ED,
            THD = 0x01EE,
            TSR101 = 0x01EF,
            TSR101EB = 0x01F0,
            TSTA = 0x01F1,
            Temp1000Ex = 0x01F2,
            Temp1001 = 0x01F3,
            Temp1001IS = 0x01F4,
            Temp101A = 0x01F5,
            TempMon = 0x01F6,
            TempRetrieverRH = 0x01F7,
            Therm_A_Lert = 0x01F8,
            Therm_A_LertRH = 0x01F9,
            ThermoVault140PT1 = 0x01FA,
            Tilt = 0x01FB,
            TransiTempEC = 0x01FC,
            TransiTempII = 0x01FD,
            TransiTempIIRH = 0x01FE,
            USB_CTL = 0x01FF,
            USB_CTL_485 = 0x0200,
            UX100001 = 0x0201,
            UX100002Series = 0x0202,
            UX100003 = 0x0203,
            UX100011 = 0x0204,
            UX1001 = 0x0205,
            UX100SeriesRH = 0x0206,
            UX100SeriesT = 0x0207,
            UX120 = 0x0208,
            UX120006 = 0x0209,
            UX120014 = 0x020A,
            UX375 = 0x020B,
            UX90001M = 0x020C,
            UX90002 = 0x020D,
            UltraShockR3 = 0x020E,
            Unknown = 0x020F,
            VFC2000 = 0x0210,
            Volt101A = 0x0211,
            VoltDevice = 0x0212,
            VoltDeviceB = 0x0213,
            VoltDisplay = 0x0214,
            VoltDisplayB = 0x0215,
            VoltDisplayC = 0x0216,
            VoltDisplayD = 0x0217,
            VoltX12 = 0x0218,
            VoltX16 = 0x0219,
            VoltX4 = 0x021A,
            VoltX8 = 0x021B,
            Voltage = 0x021C,
            VoltageB = 0x021D,
            VoltageC = 0x021E,
            WCO2 = 0x021F,
            WCO2Grow = 0x0220,
            WPRH = 0x0221,
            WProcess = 0x0222,
            WPulse = 0x0223,
            WRHTemp = 0x0224,
            WRHTempGrow = 0x0225,
            WRTDTemp = 0x0226,
            WTC = 0x0227,
            WTemp = 0x0228,
            WVolt = 0x0229,
            XX170RH = 0x022A,
            XX170Series = 0x022B,
            XX171Series = 0x022C,
            XX172Series = 0x022D,
            XX173Series = 0x022E,
            pHTemp2000 = 0x022F,
        }

        /// <summary>
        /// State of one reading of one channel.
        /// </summary>
        public enum ReadingStatus
        {
            OK = 0,
            Valid = OK,
            None,
            Unplugged,
            Reset,
            Discontinuity,
            UnderRange,
            OverRange,
            Sensor_Under,
            Sensor_Over,
            Errored,
            Other,
            TriggerStart,
            Missing,
            Disabled,
            NoData,
            Skip,
        }

        /// <summary>
        /// Alarm limits a reading crossed.
        /// </summary>
        [Flags]
        public enum AlarmTypes
        {
            None = 0,
            Low = 1,
            High = 2,
        }

        /// <summary>
        /// Kind of trigger settings a model keeps.
        /// </summary>
        public enum DeviceTriggerType
        {
            Standard,
            // The PRTrans1000's two-point trigger is the standard one the properties dialog handles.
            PrTrans1000 = Standard,
            BoardR,
            ShockR3,
            TSR101,
            BarometricPressure,
        }

        /// <summary>
        /// Whether the logger a device stands for answers, once, on its port (0: it does).
        /// </summary>
        public enum DevicePingReturn
        {
            DeviceConnectedOK = 0,
            DeviceNotFound = 1,
            DuplicateDevice = 2,
        }

        /// <summary>
        /// Bits of a voltage channel's subtype that select its reading format.
        /// </summary>
        internal enum VoltageType
        {
            SignedInt = 0x08,
        }

        /// <summary>
        /// Special sensor kind of a model.
        /// </summary>
        public enum SpecialDeviceType
        {
            None,
            Thermocouple,
            RTD,
            PulseLockout,
            Minion,
            VaporTempDevices,
            T2V6A2,
        }

        /// <summary>
        /// Kind of push button a model has.
        /// </summary>
        public enum DevicePushbuttonType
        {
            None,
            NotAvailable,
            StartOnly,
            StartStop,
            StartStopTimed,
            StartOnlyClocked,
            StartOnlyClock2000,
            PushForImmediateStart,
            PushForDelayedStart,
            DurationBased,
        }

        /// <summary>
        /// Parts of a downloaded packet.
        /// </summary>
        protected internal enum PacketParameterKey
        {
            Packet,
            FrameHeader,
            PacketHeader,
            DataContent,
            Validation,
        }

        /// <summary>
        /// Place and length of one part of a packet, and its fixed bytes where it has them.
        /// </summary>
        protected internal struct structPacketParameters
        {
            public int Location;
            public int Length;
            public byte[] Bytes;
        }

        /// <summary>
        /// Real-time reading abilities: the longest and shortest interval between real-time readings.
        /// </summary>
        public class RealTimeFeatures
        {
            public RealTimeFeatures(double maxInterval, double minInterval, bool supportsRealTime)
            {
                MaxInterval = maxInterval;
                MinInterval = minInterval;
                SupportsRealTime = supportsRealTime;
            }

            public double MaxInterval { get; private set; }

            public double MinInterval { get; private set; }

            public bool SupportsRealTime { get; private set; }
        }

        /// <summary>
        /// One reading rate a model supports: its place in the model's list and its period.
        /// </summary>
        public class ReadingRateInfo : IEquatable<ReadingRateInfo>
        {
            public ReadingRateInfo(double seconds)
                : this(-1, seconds)
            {
            }

            public ReadingRateInfo(int id, double seconds)
            {
                ID = id;
                Seconds = seconds;
            }

            /// <summary>
            /// Code of the rate in the model's reading rate byte; -1 when it was made from a period only.
            /// </summary>
            public int ID { get; private set; }

            /// <summary>
            /// Time between readings, in seconds.
            /// </summary>
            public double Seconds { get; private set; }

            public TimeSpan Interval => TimeSpan.FromTicks((long)(Seconds * TimeSpan.TicksPerSecond));

            public bool Equals(ReadingRateInfo other)
            {
                return !ReferenceEquals(other, null) && Seconds == other.Seconds;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as ReadingRateInfo);
            }

            public override int GetHashCode()
            {
                return Seconds.GetHashCode();
            }

            public override string ToString()
            {
                return Interval.ToString();
            }
        }

        /// <summary>
        /// The readings of every channel taken at one time.
        /// </summary>
        [Serializable]
        public class ReadingValue
        {
            public ReadingValue()
            {
                ChannelValues = new List<ReadingData>();
            }

            public ReadingValue(IEnumerable<ReadingData> channelValues, DateTime timeStamp)
            {
                ChannelValues = new List<ReadingData>(channelValues);
                TimeStamp = timeStamp;
            }

            private IList<ReadingData> _channelValues;

            /// <summary>
            /// One value per channel, in channel order.
            /// </summary>
            public IList<ReadingData> ChannelValues
            {
                get { return _channelValues; }
                set
                {
                    _channelValues = value;
                    if (value != null)
                    {
                        foreach (ReadingData data in value)
                        {
                            if (data != null)
                            {
                                data.Owner = this;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Position of the reading in its dataset, counted from 1.
            /// </summary>
            public int Number { get; internal set; }

            /// <summary>
            /// Raised when the annotation of one of the channel values changes.
            /// </summary>
            [field: NonSerialized]
            internal event Helpers.AnnotationChangedEventHandler AnnotationChanged;

            internal void OnAnnotationChanged(ReadingData data)
            {
                int index = _channelValues == null ? -1 : _channelValues.IndexOf(data);
                if (index >= 0)
                {
                    AnnotationChanged?.Invoke(this, new Helpers.AnnotationChangedEventArgs(index));
                }
            }

            public DateTime TimeStamp { get; set; }

            /// <summary>
            /// Raw bytes the readings were translated from.
            /// </summary>
            public byte[] Data { get; set; }

            public string Annotation { get; set; }
        }

        /// <summary>
        /// Value of one channel in one reading.
        /// </summary>
        [Serializable]
        public class ReadingData
        {
            public ReadingData(double value)
                : this(value, ReadingStatus.OK, string.Empty)
            {
            }

            public ReadingData(double value, ReadingStatus status, string annotation)
            {
                Value = value;
                Status = status;
                Annotation = annotation;
            }

            public double Value { get; set; }

            public ReadingStatus Status { get; set; }

            private string _annotation;

            public string Annotation
            {
                get { return _annotation; }
                set
                {
                    if (_annotation == value)
                    {
                        return;
                    }
                    _annotation = value;
                    Owner?.OnAnnotationChanged(this);
                }
            }

            /// <summary>
            /// The reading this value belongs to.
            /// </summary>
            internal ReadingValue Owner { get; set; }

            /// <summary>
            /// Alarm limits the value crossed.
            /// </summary>
            public List<ReadingAlarmThreshold> MetAlarmThresholds { get; } = new List<ReadingAlarmThreshold>();

            public override string ToString()
            {
                return Value.ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Which alarm limit a reading crossed.
        /// </summary>
        public enum ReadingAlarmThresholdType
        {
            Low,
            High,
        }

        /// <summary>
        /// An alarm limit a reading crossed: which one, its value and the unit it is in.
        /// </summary>
        [Serializable]
        public class ReadingAlarmThreshold
        {
            public ReadingAlarmThreshold(ReadingAlarmThresholdType type, double value, Unit unit)
            {
                Type = type;
                Value = value;
                Unit = unit;
            }

            public ReadingAlarmThresholdType Type { get; private set; }

            public double Value { get; private set; }

            public Unit Unit { get; private set; }
        }
    }

    /// <summary>
    /// Revision letter of a model's firmware, as the device sends it.
    /// </summary>
    public enum RevisionLetter
    {
        None = 0,
        A = 1,
        B = 2,
        C = 3,
        D = 4,
        E = 5,
        F = 6,
        G = 7,
        Nil = 0xFF,
    }
}
