namespace RelayOutput.Properties {

    /// <summary>Strongly typed access to Resources.resx.</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("RelayOutput.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string STATUS_WRONG_UPLOADER {
            get { return ResourceManager.GetString("STATUS_WRONG_UPLOADER", resourceCulture); }
        }

        internal static string STATUS_RELAYNOTINSTALLED_CORRECTLY {
            get { return ResourceManager.GetString("STATUS_RELAYNOTINSTALLED_CORRECTLY", resourceCulture); }
        }

        internal static string UPLOADED_TOASTER_CAPTION {
            get { return ResourceManager.GetString("UPLOADED_TOASTER_CAPTION", resourceCulture); }
        }

        internal static string PRESENTATION_STATUS {
            get { return ResourceManager.GetString("PRESENTATION_STATUS", resourceCulture); }
        }

        internal static string OFFLINE_TOASTER_CAPTION {
            get { return ResourceManager.GetString("OFFLINE_TOASTER_CAPTION", resourceCulture); }
        }

        internal static string OFFLINE_TOASTER_DESCRIPTION {
            get { return ResourceManager.GetString("OFFLINE_TOASTER_DESCRIPTION", resourceCulture); }
        }

        internal static string EX_SERIOUS_ERROR {
            get { return ResourceManager.GetString("EX_SERIOUS_ERROR", resourceCulture); }
        }

        internal static string EX_DEFAULT {
            get { return ResourceManager.GetString("EX_DEFAULT", resourceCulture); }
        }

        internal static string LOGIN_STATUS_FAILED {
            get { return ResourceManager.GetString("LOGIN_STATUS_FAILED", resourceCulture); }
        }

        internal static string LOGIN_STATUS_EMPTY {
            get { return ResourceManager.GetString("LOGIN_STATUS_EMPTY", resourceCulture); }
        }

        internal static string LOGIN_LOGIN {
            get { return ResourceManager.GetString("LOGIN_LOGIN", resourceCulture); }
        }

        internal static string LOGIN_CANCEL {
            get { return ResourceManager.GetString("LOGIN_CANCEL", resourceCulture); }
        }

        internal static string INFO_UPDATERELAY_TITLE {
            get { return ResourceManager.GetString("INFO_UPDATERELAY_TITLE", resourceCulture); }
        }

        internal static string INFO_UPDATERELAY_TOP {
            get { return ResourceManager.GetString("INFO_UPDATERELAY_TOP", resourceCulture); }
        }

        internal static string INFO_UPDATERELAY_BOTTOM {
            get { return ResourceManager.GetString("INFO_UPDATERELAY_BOTTOM", resourceCulture); }
        }

        internal static string WEBEX_SERVER_NOT_REACHABLE {
            get { return ResourceManager.GetString("WEBEX_SERVER_NOT_REACHABLE", resourceCulture); }
        }

        internal static string WEBEX_SSL_CERT_ERROR {
            get { return ResourceManager.GetString("WEBEX_SSL_CERT_ERROR", resourceCulture); }
        }

        internal static string WEBEX_TIMEOUT {
            get { return ResourceManager.GetString("WEBEX_TIMEOUT", resourceCulture); }
        }

        internal static string WEBEX_DEFAULT_ERROR {
            get { return ResourceManager.GetString("WEBEX_DEFAULT_ERROR", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap form_banner {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("form_banner", resourceCulture))); }
        }
    }
}
