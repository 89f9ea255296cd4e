using System;

namespace LorsaNo.Properties {
    using System.Resources;
    using System.Globalization;
 
    internal class Resources {
        internal Resources() {
        }

        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("LorsaNo.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static String appidDebug {
            get {
                return ResourceManager.GetString("appidDebug", resourceCulture);
            }
        }

        internal static String applicationid {
            get {
                return ResourceManager.GetString("applicationid", resourceCulture);
            }
        }

        internal static String appName {
            get {
                return ResourceManager.GetString("appName", resourceCulture);
            }
        }

        internal static String build {
            get {
                return ResourceManager.GetString("build", resourceCulture);
            }
        }

        internal static String copyright {
            get {
                return ResourceManager.GetString("copyright", resourceCulture);
            }
        }

        internal static String eulaHttp {
            get {
                return ResourceManager.GetString("eulaHttp", resourceCulture);
            }
        }

        internal static String GetScanlife {
            get {
                return ResourceManager.GetString("GetScanlife", resourceCulture);
            }
        }

        internal static String mobfaqUrl {
            get {
                return ResourceManager.GetString("mobfaqUrl", resourceCulture);
            }
        }

        internal static String support {
            get {
                return ResourceManager.GetString("support", resourceCulture);
            }
        }

        internal static String version {
            get {
                return ResourceManager.GetString("version", resourceCulture);
            }
        }
    }
}
