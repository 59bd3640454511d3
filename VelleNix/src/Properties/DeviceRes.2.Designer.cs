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
    /// Strongly typed access to the localized device and channel descriptions.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class DeviceRes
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
                    resourceMan = new CustomResourceManager(ProtectedStrings.Get(379506399), typeof(DeviceRes).Assembly);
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

        internal static string BridgeDesc => ResourceManager.GetString(ProtectedStrings.Get(379490377), resourceCulture);
        internal static string CryoTempDesc => ResourceManager.GetString(ProtectedStrings.Get(379499402), resourceCulture);
        internal static string CurrentDesc => ResourceManager.GetString(ProtectedStrings.Get(379495587), resourceCulture);
        internal static string DualChannelTempDesc => ResourceManager.GetString(ProtectedStrings.Get(379500960), resourceCulture);
        internal static string EventDesc => ResourceManager.GetString(ProtectedStrings.Get(379501405), resourceCulture);
        internal static string GenericBootloaderDesc => ResourceManager.GetString(ProtectedStrings.Get(379502284), resourceCulture);
        internal static string HiTemp140M12Desc => ResourceManager.GetString(ProtectedStrings.Get(379502507), resourceCulture);
        internal static string HT140FRDesc => ResourceManager.GetString(ProtectedStrings.Get(379502193), resourceCulture);
        internal static string LevelDesc => ResourceManager.GetString(ProtectedStrings.Get(379496541), resourceCulture);
        internal static string LyoTempDesc => ResourceManager.GetString(ProtectedStrings.Get(379496849), resourceCulture);
        internal static string MicroRHTempDesc => ResourceManager.GetString(ProtectedStrings.Get(379502707), resourceCulture);
        internal static string MicroTempDesc => ResourceManager.GetString(ProtectedStrings.Get(379503021), resourceCulture);
        internal static string MultichannelCurrentDescDisplayFormat => ResourceManager.GetString(ProtectedStrings.Get(379499503), resourceCulture);
        internal static string MultichannelCurrentDescFormat => ResourceManager.GetString(ProtectedStrings.Get(379499266), resourceCulture);
        internal static string MultichannelDescDisplayFormat => ResourceManager.GetString(ProtectedStrings.Get(379506424), resourceCulture);
        internal static string MultichannelDescFormat => ResourceManager.GetString(ProtectedStrings.Get(379503166), resourceCulture);
        internal static string MultichannelRTDDescDisplayFormat => ResourceManager.GetString(ProtectedStrings.Get(379506196), resourceCulture);
        internal static string MultichannelRTDDescFormat => ResourceManager.GetString(ProtectedStrings.Get(379503516), resourceCulture);
        internal static string MultichannelStateDescDisplayFormat => ResourceManager.GetString(ProtectedStrings.Get(379506255), resourceCulture);
        internal static string MultichannelStateDescFormat => ResourceManager.GetString(ProtectedStrings.Get(379503591), resourceCulture);
        internal static string MultichannelTCDescDisplayFormat => ResourceManager.GetString(ProtectedStrings.Get(379506276), resourceCulture);
        internal static string MultichannelTCDescFormat => ResourceManager.GetString(ProtectedStrings.Get(379503402), resourceCulture);
        internal static string MultichannelVoltDescDisplayFormat => ResourceManager.GetString(ProtectedStrings.Get(379506590), resourceCulture);
        internal static string MultichannelVoltDescFormat => ResourceManager.GetString(ProtectedStrings.Get(379503460), resourceCulture);
        internal static string OT1000Desc => ResourceManager.GetString(ProtectedStrings.Get(379503246), resourceCulture);
        internal static string pH2000Desc => ResourceManager.GetString(ProtectedStrings.Get(379506614), resourceCulture);
        internal static string phDesc => ResourceManager.GetString(ProtectedStrings.Get(379506631), resourceCulture);
        internal static string PR1000ISDesc => ResourceManager.GetString(ProtectedStrings.Get(379505832), resourceCulture);
        internal static string PR140Desc => ResourceManager.GetString(ProtectedStrings.Get(379501194), resourceCulture);
        internal static string PR2000Desc => ResourceManager.GetString(ProtectedStrings.Get(379505864), resourceCulture);
        internal static string PRHTemp2000Desc => ResourceManager.GetString(ProtectedStrings.Get(379505686), resourceCulture);
        internal static string PRHTempDesc => ResourceManager.GetString(ProtectedStrings.Get(379495555), resourceCulture);
        internal static string PRTCDesc => ResourceManager.GetString(ProtectedStrings.Get(379505714), resourceCulture);
        internal static string PRTempDesc => ResourceManager.GetString(ProtectedStrings.Get(379501263), resourceCulture);
        internal static string PRTempDescIS => ResourceManager.GetString(ProtectedStrings.Get(379501284), resourceCulture);
        internal static string PRTransDesc => ResourceManager.GetString(ProtectedStrings.Get(379506114), resourceCulture);
        internal static string PRTransDescIS => ResourceManager.GetString(ProtectedStrings.Get(379502558), resourceCulture);
        internal static string PulseDesc => ResourceManager.GetString(ProtectedStrings.Get(379495621), resourceCulture);
        internal static string RFBridge2000ADesc => ResourceManager.GetString(ProtectedStrings.Get(379495857), resourceCulture);
        internal static string RFCO2RHTemp2000ADesc => ResourceManager.GetString(ProtectedStrings.Get(379495904), resourceCulture);
        internal static string RFCurrent2000ADesc => ResourceManager.GetString(ProtectedStrings.Get(379495800), resourceCulture);
        internal static string RFEvent2000ADesc => ResourceManager.GetString(ProtectedStrings.Get(379495698), resourceCulture);
        internal static string RFOTDesc => ResourceManager.GetString(ProtectedStrings.Get(379506648), resourceCulture);
        internal static string RFPRHTemp2000ADesc => ResourceManager.GetString(ProtectedStrings.Get(379495750), resourceCulture);
        internal static string RFPulse2000ADesc => ResourceManager.GetString(ProtectedStrings.Get(379496108), resourceCulture);
        internal static string RFRHTemp2000ADesc => ResourceManager.GetString(ProtectedStrings.Get(379496131), resourceCulture);
        internal static string RFRTDTemp2000ADesc => ResourceManager.GetString(ProtectedStrings.Get(379496180), resourceCulture);
        internal static string RFState2000ADesc => ResourceManager.GetString(ProtectedStrings.Get(379495976), resourceCulture);
        internal static string RFTCTemp2000ADesc => ResourceManager.GetString(ProtectedStrings.Get(379496031), resourceCulture);
        internal static string RFTemp2000ADesc => ResourceManager.GetString(ProtectedStrings.Get(379496053), resourceCulture);
        internal static string RFVolt2000ADesc => ResourceManager.GetString(ProtectedStrings.Get(379496365), resourceCulture);
        internal static string RFWind2000ADesc => ResourceManager.GetString(ProtectedStrings.Get(379496389), resourceCulture);
        internal static string RHTemp2000Desc => ResourceManager.GetString(ProtectedStrings.Get(379506667), resourceCulture);
        internal static string RHTempDesc => ResourceManager.GetString(ProtectedStrings.Get(379501110), resourceCulture);
        internal static string RHTempDescIS => ResourceManager.GetString(ProtectedStrings.Get(379501159), resourceCulture);
        internal static string RTDTemp2000Desc => ResourceManager.GetString(ProtectedStrings.Get(379506676), resourceCulture);
        internal static string RTDTempDesc => ResourceManager.GetString(ProtectedStrings.Get(379495655), resourceCulture);
        internal static string ShockDesc => ResourceManager.GetString(ProtectedStrings.Get(379506462), resourceCulture);
        internal static string StateDesc => ResourceManager.GetString(ProtectedStrings.Get(379501409), resourceCulture);
        internal static string TCDesc => ResourceManager.GetString(ProtectedStrings.Get(379500631), resourceCulture);
        internal static string TCDescDisplay => ResourceManager.GetString(ProtectedStrings.Get(379506478), resourceCulture);
        internal static string TempDesc => ResourceManager.GetString(ProtectedStrings.Get(379500605), resourceCulture);
        internal static string TempDescIS => ResourceManager.GetString(ProtectedStrings.Get(379501481), resourceCulture);
        internal static string TempDescPushbutton => ResourceManager.GetString(ProtectedStrings.Get(379506490), resourceCulture);
        internal static string ThermALertDesc => ResourceManager.GetString(ProtectedStrings.Get(379506499), resourceCulture);
        internal static string ThermALertRHDesc => ResourceManager.GetString(ProtectedStrings.Get(379506540), resourceCulture);
        internal static string TSRDesc => ResourceManager.GetString(ProtectedStrings.Get(379506551), resourceCulture);
        internal static string UltraShockDesc => ResourceManager.GetString(ProtectedStrings.Get(379504777), resourceCulture);
        internal static string VoltDesc => ResourceManager.GetString(ProtectedStrings.Get(379495425), resourceCulture);
        internal static string WindDesc => ResourceManager.GetString(ProtectedStrings.Get(379504786), resourceCulture);
    }
}
