/*
 * Finds the key lazily and caches it in a static field, so the file is read again only until a
 * non-empty key has been found.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace RelayOutput
{
    /// <summary>
    /// Class to get Snagit product key for the current user. Reads a text file which is created
    /// by Snagit with the product key.
    /// </summary>
    public static class SnagitProductKey
    {
        private static string _productKey;

        public static string ProductKey
        {
            get
            {
                try
                {
                    // A missing file or key leaves the cache null, so the next call tries again.
                    if (string.IsNullOrEmpty(_productKey))
                    {
                        var CommonAppDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                        var ObsaDexPath = Path.Combine(CommonAppDataPath, "ObsaDex");
                        // Only the major part of the running process's product version is used;
                        // for example, 21.4.0 gives the folder "Snagit 21".
                        var SnagitFolderName = "Snagit " + Process.GetCurrentProcess().MainModule.FileVersionInfo.ProductVersion.Split('.')[0];
                        var productKeyDir = Path.Combine(ObsaDexPath, SnagitFolderName);
                        var productKeyFile = Path.Combine(productKeyDir, "RegInfo.ini");
                        // RegInfo.ini is preferred, and RegInfo.txt is read only when it is
                        // absent.
                        if (!File.Exists(productKeyFile))
                        {
                            productKeyFile = Path.Combine(productKeyDir, "RegInfo.txt");
                        }

                        if (File.Exists(productKeyFile))
                        {
                            var line = File.ReadAllLines(productKeyFile).FirstOrDefault(x => x.StartsWith("RegistrationKey"));
                            if (line != null)
                            {
                                // The key is the text between the first and second equals signs;
                                // with no equals sign the index throws and is caught below.
                                _productKey = line.Split('=')[1];
                            }
                        }
                    }   
                }
                catch (Exception excep)
                {
                    // Any failure is logged and printed, and the getter then returns the cached
                    // value, possibly null, instead of throwing.
                    RelayLogEvent.SendToEventLog(excep, EventLogEntryType.Error);
                    Console.WriteLine(excep);
                }
                return _productKey;
            }
        }


    }
}
