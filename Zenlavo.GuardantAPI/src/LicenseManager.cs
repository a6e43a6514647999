/*
 * Reads the licenses visible under fixed vendor codes as JSON, picks a usable license holding a
 * named feature, and uses that feature to sign text into a space-separated hex key. ThrowOnError
 * turns any non-OK API status into an exception carrying the status message. Helpers split and
 * join two-line owner/hash text and turn hex keys back into bytes.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Zenlavo.GuardantAPI.Model;
using Zenlavo.GuardantAPI.Grdlic;

namespace Zenlavo.GuardantAPI
{
    public class LicenseManager
    {
        public static byte[] GetBytes(string str)
        {
            return Encoding.UTF8.GetBytes(str.ToCharArray());
        }

        public static bool ParseLicenseData(string licenseData, out string licenseOwner, out string licenseHash)
        {
            // Splits on CRLF, LF or CR, and only the first two lines are used. Text with no line
            // break gives one element, so the method returns false with both outputs empty.
            var licenseDataLines = Regex.Split(licenseData, "\r?\n|\r");
            if (licenseDataLines.Count() >= 2)
            {
                licenseOwner = licenseDataLines[0];
                licenseHash = licenseDataLines[1];
                return true;
            }
            licenseOwner = "";
            licenseHash = "";
            return false;
        }

        public static string PackLicenseData(string licenseOwner, string licenseHash)
        {
            // ParseLicenseData accepts the platform newline as a separator, so it can read this
            // text back.
            return licenseOwner + Environment.NewLine + licenseHash;
        }

        public static string PrepareRuntimeLicenseKey(string featureName, string data)
        {
            License license;
            var feature = new GrdlicApi.Feature((uint)GetFeature(featureName, out license).number);
            // Login, Sign and Logout run in that order on one feature handle, and a failing status
            // throws before the next step.
            ThrowOnError(feature.Login(new VendorCodes(VendorCode_General, VendorCode_Read, VendorCode_Write), null));
            Byte[] signedHash;
            var dataBytes = GetBytes(data);
            ThrowOnError(feature.Sign(dataBytes, out signedHash));
            ThrowOnError(feature.Logout());
            // BitConverter gives "0A-FF", which becomes "0A FF", the format GetBytesFromHexString
            // reads.
            return BitConverter.ToString(signedHash).Replace("-", " ");
        }

        public static byte[] GetBytesFromHexString(string data)
        {
            var hex = data.Split(' ');
            byte[] bytes = new byte[hex.Length];
            int i = 0;
            foreach (var b in hex)
            {
                // Each token is one byte, so "0A FF" gives {0x0A, 0xFF}. An empty string or a
                // doubled space yields an empty token, and byte.Parse throws on it.
                bytes[i++] = byte.Parse(b, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return bytes;
        }

        public static string ErrorToString(Status error)
        {
            // ThrowOnError treats this empty result as success.
            if (error == Status.GRD_OK) return string.Empty;
            string result = error.ToString();
            GrdlicApi.GrdGetErrorMessage(error, GrdLanguageId.GRD_LANG_RU, out result);
            return result;
        }

        static void ThrowOnError(Status error)
        {
            string result = ErrorToString(error);
            if (result.Length > 0)
            {
                throw new Exception(result);
            }
                
        }

        public static LicenseRoot GetLicenseInfo(string visibility)
        {
            try
            {
                string jsonString;
                ThrowOnError(GrdlicApi.GrdGetLicenseInfo(null, new VendorCodes(VendorCode_General, VendorCode_Read, VendorCode_Write), out jsonString));
                return JsonConvert.DeserializeObject<LicenseRoot>(jsonString);
            }
            catch
            {
                // GetFeature reads a null result as no feature.
                return null;
            }
        }

        public static Feature GetFeature(string featureName, out License license)
        {
            var licensesInfo = GetLicenseInfo("");
            license = null;
            if (licensesInfo == null)
            {
                return null;
            }
            foreach (var iLicense in licensesInfo.licenses)
            {
                // Skips broken or flagged licenses. In the rest, the first feature whose name
                // matches exactly is returned, and license is set to the license that holds it.
                if (iLicense.isBroken > 0) continue;
                var flags = iLicense.flagsAsFields;
                if (flags.expired || flags.inaccessible || flags.isDetached ||
                    flags.isTrialLicenseExpired || flags.timerError) continue;
                license = iLicense;
                foreach (var product in iLicense.licenseInfo.products)
                {
                    foreach (var feature in product.features)
                        if (feature.name == featureName)
                            return feature;
                }
            }
            return null;
        }

        public static string GetRootNamespace(System.Reflection.Assembly assembly)
        {
            // SingleOrDefault throws if more than one RootNamespace attribute exists.
            return assembly.GetCustomAttributes<System.Reflection.AssemblyMetadataAttribute>().Where(a => a.Key == "RootNamespace").SingleOrDefault()?.Value ?? assembly.GetName().Name;
        }

        /// <summary>
        /// GetLicenseInfo and PrepareRuntimeLicenseKey read these codes, so a change must be made
        /// before those calls.
        /// </summary>
        public static uint VendorCode_General { get; set; } = 1368487351;
        public static uint VendorCode_Read { get; set; } = 1368487493;
        public static uint VendorCode_Write { get; set; } = 1368487427;

    }
}
