namespace YouTubeOutput.Properties {

    /// <summary>Strongly typed access to Resources.resx.</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("YouTubeOutput.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ERROR_AUTHENTICATION_FAILED {
            get { return ResourceManager.GetString("ERROR_AUTHENTICATION_FAILED", resourceCulture); }
        }

        internal static string ERROR_TITLE {
            get { return ResourceManager.GetString("ERROR_TITLE", resourceCulture); }
        }

        internal static string ERROR_UPLOAD_FAILED {
            get { return ResourceManager.GetString("ERROR_UPLOAD_FAILED", resourceCulture); }
        }

        internal static string OAUTH_FORM_TITLE {
            get { return ResourceManager.GetString("OAUTH_FORM_TITLE", resourceCulture); }
        }

        internal static string PROGRESS_TITLE {
            get { return ResourceManager.GetString("PROGRESS_TITLE", resourceCulture); }
        }

        internal static string PROGRESS_DESCRIPTION {
            get { return ResourceManager.GetString("PROGRESS_DESCRIPTION", resourceCulture); }
        }

        internal static string PROGRESS_CANCEL {
            get { return ResourceManager.GetString("PROGRESS_CANCEL", resourceCulture); }
        }

        internal static string UNLINKED_TITLE {
            get { return ResourceManager.GetString("UNLINKED_TITLE", resourceCulture); }
        }

        internal static string UNLINKED_MESSAGE {
            get { return ResourceManager.GetString("UNLINKED_MESSAGE", resourceCulture); }
        }

        internal static string TOASTER_CAPTION {
            get { return ResourceManager.GetString("TOASTER_CAPTION", resourceCulture); }
        }

        internal static string TOASTER_TEXT {
            get { return ResourceManager.GetString("TOASTER_TEXT", resourceCulture); }
        }
    }
}
