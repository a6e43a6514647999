using Zenlavo.Drawing;
using System;
using System.Reflection;
using System.Text;

namespace Zenlavo.AvaloniaUI.Controls.License
{
    public class ControlsLicenseManager
    {
        internal static string licenseOwner;
        internal static string licenseHash;

        internal static string publicKey;
        internal static string selectedLicenseID;

        internal static string callingAssemblyFullName;
        public static void SetRuntimeLicenseOwner(object provider, string ownerName, string selectedLicense, 
            string license, string publicKeyParam)
        {
            callingAssemblyFullName = provider.GetType().Assembly.GetName().Name;
            licenseOwner = ownerName;
            licenseHash = license;
            selectedLicenseID = selectedLicense;
            publicKey = publicKeyParam;
        }
        /// <summary>
        /// The form the programs' module initializers call: owner and licence key only; no
        /// selected licence id and no public key are given.
        /// </summary>
        public static void SetRuntimeLicenseOwner(object provider, string ownerName, string license)
        {
            SetRuntimeLicenseOwner(provider, ownerName, null, license, null);
        }


        protected static string GetLicenseData(string licenseHash, string publicKey, string selectedLicenseID, string licenseOwner)
        {
            string? version = typeof(ControlsLicenseManager).Assembly?.GetName()?.Version?.ToString(2);

            if (licenseOwner == null || callingAssemblyFullName == null)
            {
                return string.Empty;
            }

            return callingAssemblyFullName + licenseOwner + selectedLicenseID + version;
        }

        public static bool ValidateSetRuntimeLicenseKey()
        {
            return ValidateSetRuntimeLicenseKey(licenseHash, publicKey, selectedLicenseID, licenseOwner);
        }
        public static bool ValidateSetRuntimeLicenseKey(string licenseHash, string publicKey, string selectedLicenseID, string licenseOwner)
        {
            return true;
        }
        public static byte[] GetBytes(string str)
        {
            return Encoding.UTF8.GetBytes(str.ToCharArray());
        }
        public static byte[] GetBytesFromHexString(string data)
        {
            var bytesAsStrings = data.Split(' ');
            var bytes = new byte[bytesAsStrings.Length];
            var index = 0;
            foreach (var bytesAsString in bytesAsStrings)
            {
                bytes[index] = byte.Parse(bytesAsString, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                index++;
            }

            return bytes;
        }
    }
}
