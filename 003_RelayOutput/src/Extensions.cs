using System;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using SNAGITLib;

namespace RelayOutput
{
    public static class Extensions
    {
        /// <summary>Makes the host's window the owner of a WPF window and centres it there.</summary>
        public static void CenterWindowInNonWPFParent(ISnagIt snagIt, Window window)
        {
            if (snagIt == null) return;
            new WindowInteropHelper(window).Owner = new IntPtr(snagIt.ParentWindowHandle);
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        /// <summary>Percent-encodes a value as RFC 3986 asks (spaces as %20).</summary>
        public static string UrlEncode(this string value)
        {
            return Uri.EscapeDataString(value ?? string.Empty);
        }

        /// <summary>Lower-case hex, two digits a byte.</summary>
        public static string ToHexString(this byte[] bytes)
        {
            var hex = new StringBuilder(bytes.Length * 2);
            foreach (var b in bytes)
                hex.Append(b.ToString("x2"));
            return hex.ToString();
        }

        /// <summary>Decrypts data protected for the current user (DPAPI) into its UTF-8 text.</summary>
        public static string Unprotect(this byte[] protectedData)
        {
            var data = ProtectedData.Unprotect(protectedData, null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(data);
        }
    }
}
