namespace VelleNix.Channels {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Written for the keys the channel files use (no designer file came with the sources); the texts are in StringResources.resx.
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class StringResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(typeof(StringResources).FullName, typeof(StringResources).Assembly);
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
        
        internal static string BridgeSensorName {
            get {
                return ResourceManager.GetString("BridgeSensorName", resourceCulture);
            }
        }
        
        internal static string HumidityName {
            get {
                return ResourceManager.GetString("HumidityName", resourceCulture);
            }
        }
        
        internal static string InvalidReferenceRangeForDevice {
            get {
                return ResourceManager.GetString("InvalidReferenceRangeForDevice", resourceCulture);
            }
        }
        
        internal static string PressureName {
            get {
                return ResourceManager.GetString("PressureName", resourceCulture);
            }
        }
        
        internal static string TemperatureName {
            get {
                return ResourceManager.GetString("TemperatureName", resourceCulture);
            }
        }
    }
}
