// Stand-in for the licence-info model of the Guardant licensing API (namespace Zenlavo.GuardantAPI.Model):
// the JSON shape LicenseManager deserialises from GrdGetLicenseInfo (the stand-in never yields any).
using System.Collections.Generic;

namespace Zenlavo.GuardantAPI.Model
{
    public class LicenseRoot
    {
        public List<License> licenses { get; set; } = new List<License>();
    }

    public class License
    {
        /// <summary>Greater than zero when the licence is broken.</summary>
        public int isBroken { get; set; }
        public LicenseFlags flagsAsFields { get; set; } = new LicenseFlags();
        public LicenseInfo licenseInfo { get; set; } = new LicenseInfo();
    }

    public class LicenseFlags
    {
        public bool expired { get; set; }
        public bool inaccessible { get; set; }
        public bool isDetached { get; set; }
        public bool isTrialLicenseExpired { get; set; }
        public bool timerError { get; set; }
    }

    public class LicenseInfo
    {
        public List<Product> products { get; set; } = new List<Product>();
    }

    public class Product
    {
        public List<Feature> features { get; set; } = new List<Feature>();
    }

    public class Feature
    {
        public uint number { get; set; }
        public string name { get; set; }
    }
}
