// Stand-in for the Guardant licensing API (namespace Zenlavo.GuardantAPI.Grdlic) that 005 LicenseManager calls.
// No Guardant dongle can be had here, so no dongle is ever found: every call that would reach the key
// refuses with GRD_KEY_NOT_FOUND, and the error text for it is not empty, so LicenseManager reports it.
namespace Zenlavo.GuardantAPI.Grdlic
{
    public enum Status
    {
        GRD_OK = 0,
        GRD_KEY_NOT_FOUND = 1,
    }

    public enum GrdLanguageId
    {
        GRD_LANG_RU,
    }

    public class VendorCodes
    {
        public VendorCodes(uint general, uint read, uint write)
        {
            General = general;
            Read = read;
            Write = write;
        }

        public uint General { get; }
        public uint Read { get; }
        public uint Write { get; }
    }

    public static class GrdlicApi
    {
        /// <summary>Reads the licences of the attached dongles as JSON. None is attached: refuses, json is null.</summary>
        public static Status GrdGetLicenseInfo(string visibility, VendorCodes vendorCodes, out string json)
        {
            json = null;
            return Status.GRD_KEY_NOT_FOUND;
        }

        /// <summary>Text of a status in the given language; empty for GRD_OK.</summary>
        public static Status GrdGetErrorMessage(Status status, GrdLanguageId language, out string message)
        {
            message = status switch
            {
                Status.GRD_OK => string.Empty,
                Status.GRD_KEY_NOT_FOUND => "Ключ Guardant не найден",
                _ => status.ToString(),
            };
            return Status.GRD_OK;
        }

        /// <summary>A licensed feature of a dongle, by number.</summary>
        public class Feature
        {
            public Feature(uint number)
            {
                Number = number;
            }

            public uint Number { get; }

            /// <summary>Opens the feature on a dongle. None is attached: refuses.</summary>
            public Status Login(VendorCodes vendorCodes, string remote) => Status.GRD_KEY_NOT_FOUND;

            /// <summary>Signs data with the feature's key. No dongle: refuses, signed is null.</summary>
            public Status Sign(byte[] data, out byte[] signed)
            {
                signed = null;
                return Status.GRD_KEY_NOT_FOUND;
            }

            /// <summary>Closes the feature. Nothing was opened: refuses.</summary>
            public Status Logout() => Status.GRD_KEY_NOT_FOUND;
        }
    }
}
