/*
 * Shows a notice about a presentation. Instance hands out one lazily created Toaster. Show picks
 * the uploaded caption with a click action that opens PresentationURL when that URL is well-formed
 * and absolute, and otherwise the offline caption with no action. A supplied status reporter gets
 * the caption, text, icon, URL and a clickable flag. Without one, ToasterWrapper gets ShowUrl as
 * its callback.
 */
using System;
using System.Diagnostics;
using System.IO;
using SNAGITLib;
using CommonUtilAssembly;

namespace RelayOutput
{
    public class Toaster
    {
        private string _presentationURL;
        private static Toaster _theInstance;


        public string PresentationURL
        {
            get { return _presentationURL; }
            set { _presentationURL = value; }
        }

        public static Toaster Instance()
        {
            // Created on the first call and reused afterwards, so PresentationURL carries over
            // between uses until set again.
            return _theInstance ?? (_theInstance = new Toaster());
        }

        public void Show(ISnagitStatusReporterOutput statusReporter)
        {
            string caption;
            string text;
            MyCallback callback;

            if (Uri.IsWellFormedUriString(_presentationURL, UriKind.Absolute))
            {
                caption = Properties.Resources.UPLOADED_TOASTER_CAPTION;
                text = Properties.Resources.PRESENTATION_STATUS;
                callback = ShowUrl;
            }
            else
            {
                caption = Properties.Resources.OFFLINE_TOASTER_CAPTION;
                text = Properties.Resources.OFFLINE_TOASTER_DESCRIPTION;
                callback = null;
            }

            string icon = Path.Combine(COutput.PackageDirectory, "relay.ico");

            if (statusReporter != null)
            {
                string presentationUrl = _presentationURL;
                statusReporter.ShowToaster(ref caption, ref text, ref icon, callback != null, ref presentationUrl);
            }
            else
                ToasterWrapper.DisplayToaster(caption, text, icon, callback);
        }

        public void ShowUrl()
        {
            Process.Start(_presentationURL);
        }
    }
}
