namespace LORRIRIA.Properties {
    using ObdaLio;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ActiproEditorsRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ActiproEditorsRes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::VelleNix.CustomResourceManager("ActiproSoftware.Properties.ActiproEditorsRes", typeof(ActiproEditorsRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string UICalendarClearButtonText {
            get {
                return ResourceManager.GetString("UICalendarClearButtonText", resourceCulture);
            }
        }

        internal static string UICalendarTodayButtonText {
            get {
                return ResourceManager.GetString("UICalendarTodayButtonText", resourceCulture);
            }
        }
        internal static string UISpinnerDecrementButtonToolTip {
            get {
                return ResourceManager.GetString("UISpinnerDecrementButtonToolTip", resourceCulture);
            }
        }
        internal static string UISpinnerIncrementButtonToolTip {
            get {
                return ResourceManager.GetString("UISpinnerIncrementButtonToolTip", resourceCulture);
            }
        }
    }
}
