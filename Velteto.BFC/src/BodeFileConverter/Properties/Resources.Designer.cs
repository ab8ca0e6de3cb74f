namespace BodeFileConverter.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BodeFileConverter.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string bodefile10_to_20 {
            get {
                return ResourceManager.GetString("bodefile10_to_20", resourceCulture);
            }
        }
        
        public static string bodefile20_to_30 {
            get {
                return ResourceManager.GetString("bodefile20_to_30", resourceCulture);
            }
        }
        
        public static string bodefile20_to_30_boa {
            get {
                return ResourceManager.GetString("bodefile20_to_30_boa", resourceCulture);
            }
        }
        
        public static string bodefile30_to_31 {
            get {
                return ResourceManager.GetString("bodefile30_to_31", resourceCulture);
            }
        }
        
        public static string bodefile30_to_31_boa {
            get {
                return ResourceManager.GetString("bodefile30_to_31_boa", resourceCulture);
            }
        }
        
        public static string bodefile31_to_32 {
            get {
                return ResourceManager.GetString("bodefile31_to_32", resourceCulture);
            }
        }
        
        public static string bodefile31_to_32_boa {
            get {
                return ResourceManager.GetString("bodefile31_to_32_boa", resourceCulture);
            }
        }
        
        public static string bodefile32_to_33 {
            get {
                return ResourceManager.GetString("bodefile32_to_33", resourceCulture);
            }
        }
        
        public static string bodefile32_to_33_boa {
            get {
                return ResourceManager.GetString("bodefile32_to_33_boa", resourceCulture);
            }
        }
        
        public static string bodefile33_to_40 {
            get {
                return ResourceManager.GetString("bodefile33_to_40", resourceCulture);
            }
        }
        
        public static string bodefile33_to_40_boa {
            get {
                return ResourceManager.GetString("bodefile33_to_40_boa", resourceCulture);
            }
        }
        
        public static string bodefile40_to_41 {
            get {
                return ResourceManager.GetString("bodefile40_to_41", resourceCulture);
            }
        }
        
        public static string bodefile40_to_41_boa {
            get {
                return ResourceManager.GetString("bodefile40_to_41_boa", resourceCulture);
            }
        }
        
        public static string bodefile41_to_42 {
            get {
                return ResourceManager.GetString("bodefile41_to_42", resourceCulture);
            }
        }
        
        public static string bodefile41_to_42_boa {
            get {
                return ResourceManager.GetString("bodefile41_to_42_boa", resourceCulture);
            }
        }
        
        public static string bodefile42_to_43 {
            get {
                return ResourceManager.GetString("bodefile42_to_43", resourceCulture);
            }
        }
        
        public static string bodefile42_to_43_boa {
            get {
                return ResourceManager.GetString("bodefile42_to_43_boa", resourceCulture);
            }
        }
        
        public static string bodefile43_to_44 {
            get {
                return ResourceManager.GetString("bodefile43_to_44", resourceCulture);
            }
        }
        
        public static string bodefile43_to_44_boa {
            get {
                return ResourceManager.GetString("bodefile43_to_44_boa", resourceCulture);
            }
        }
        
        public static string FileNumberToNewException {
            get {
                return ResourceManager.GetString("FileNumberToNewException", resourceCulture);
            }
        }
    }
}
