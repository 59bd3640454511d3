namespace VelleNix {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Written for the keys the library's files use (no designer file came with the sources);
    // the texts are in Strings.resx.
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(typeof(Strings).FullName, typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string BatteryChemistry {
            get {
                return ResourceManager.GetString("BatteryChemistry", resourceCulture);
            }
        }
        
        internal static string BatteryChemistryDescription {
            get {
                return ResourceManager.GetString("BatteryChemistryDescription", resourceCulture);
            }
        }
        
        internal static string BatteryLifeDescription {
            get {
                return ResourceManager.GetString("BatteryLifeDescription", resourceCulture);
            }
        }
        
        internal static string CO2 {
            get {
                return ResourceManager.GetString("CO2", resourceCulture);
            }
        }
        
        internal static string DEV_Temperature1 {
            get {
                return ResourceManager.GetString("DEV_Temperature1", resourceCulture);
            }
        }
        
        internal static string DTT_TC_110XM {
            get {
                return ResourceManager.GetString("DTT_TC_110XM", resourceCulture);
            }
        }
        
        internal static string DelayStart {
            get {
                return ResourceManager.GetString("DelayStart", resourceCulture);
            }
        }
        
        internal static string DeviceName_TC110XM {
            get {
                return ResourceManager.GetString("DeviceName_TC110XM", resourceCulture);
            }
        }
        
        internal static string Device_IDAmbient {
            get {
                return ResourceManager.GetString("Device_IDAmbient", resourceCulture);
            }
        }
        
        internal static string Device_IDBGTemperature {
            get {
                return ResourceManager.GetString("Device_IDBGTemperature", resourceCulture);
            }
        }
        
        internal static string Device_IDPressure {
            get {
                return ResourceManager.GetString("Device_IDPressure", resourceCulture);
            }
        }
        
        internal static string Device_IDSinglespaceChannel {
            get {
                return ResourceManager.GetString("Device_IDSinglespaceChannel", resourceCulture);
            }
        }
        
        internal static string EngUnitToStringFormat {
            get {
                return ResourceManager.GetString("EngUnitToStringFormat", resourceCulture);
            }
        }
        
        internal static string ErrorCodeDescription {
            get {
                return ResourceManager.GetString("ErrorCodeDescription", resourceCulture);
            }
        }
        
        internal static string FullnameFormat {
            get {
                return ResourceManager.GetString("FullnameFormat", resourceCulture);
            }
        }
        
        internal static string GenericBoardI2CDescription {
            get {
                return ResourceManager.GetString("GenericBoardI2CDescription", resourceCulture);
            }
        }
        
        internal static string Hash {
            get {
                return ResourceManager.GetString("Hash", resourceCulture);
            }
        }
        
        internal static string Humidity {
            get {
                return ResourceManager.GetString("Humidity", resourceCulture);
            }
        }
        
        internal static string IsSetFalse {
            get {
                return ResourceManager.GetString("IsSetFalse", resourceCulture);
            }
        }
        
        internal static string IsSetTrue {
            get {
                return ResourceManager.GetString("IsSetTrue", resourceCulture);
            }
        }
        
        internal static string Logging {
            get {
                return ResourceManager.GetString("Logging", resourceCulture);
            }
        }
        
        internal static string PasswordDescription {
            get {
                return ResourceManager.GetString("PasswordDescription", resourceCulture);
            }
        }
        
        internal static string Pressure {
            get {
                return ResourceManager.GetString("Pressure", resourceCulture);
            }
        }
        
        internal static string Stopped {
            get {
                return ResourceManager.GetString("Stopped", resourceCulture);
            }
        }
        
        internal static string Temperature {
            get {
                return ResourceManager.GetString("Temperature", resourceCulture);
            }
        }
        
        internal static string TibboC {
            get {
                return ResourceManager.GetString("TibboC", resourceCulture);
            }
        }
        
        internal static string TibboCDescription {
            get {
                return ResourceManager.GetString("TibboCDescription", resourceCulture);
            }
        }
        
        internal static string TibboStreamIdentifier {
            get {
                return ResourceManager.GetString("TibboStreamIdentifier", resourceCulture);
            }
        }
        
        internal static string UserDefinedLabel {
            get {
                return ResourceManager.GetString("UserDefinedLabel", resourceCulture);
            }
        }
        
        internal static string UserDefinedName {
            get {
                return ResourceManager.GetString("UserDefinedName", resourceCulture);
            }
        }
        
        internal static string Voltage {
            get {
                return ResourceManager.GetString("Voltage", resourceCulture);
            }
        }
        
        internal static string WallPowerFalse {
            get {
                return ResourceManager.GetString("WallPowerFalse", resourceCulture);
            }
        }
        
        internal static string WallPowerTrue {
            get {
                return ResourceManager.GetString("WallPowerTrue", resourceCulture);
            }
        }
        
        internal static string pH {
            get {
                return ResourceManager.GetString("pH", resourceCulture);
            }
        }
    }
}
