/*
 * Checks that, with no dongle present, LicenseManager returns null for licence info and for a
 * feature, and that a raw feature login with its three vendor codes fails with a status that
 * ErrorToString can describe.
 */
using Xunit;
using Zenlavo.GuardantAPI;
using Zenlavo.GuardantAPI.Grdlic;

namespace VestaCommon.Tests;

public class LicenseManagerTests
{
    [Fact]
    public void Without_a_dongle_the_licence_is_refused_and_reported()
    {
        Assert.Null(LicenseManager.GetLicenseInfo(""));
        Assert.Null(LicenseManager.GetFeature("Controls", out var license));
        Assert.Null(license);

        // The login PrepareRuntimeLicenseKey makes: refused, and LicenseManager gives the refusal a text.
        var status = new GrdlicApi.Feature(1).Login(
            new VendorCodes(LicenseManager.VendorCode_General, LicenseManager.VendorCode_Read, LicenseManager.VendorCode_Write), null);
        // Any status other than GRD_OK passes, so the check does not depend on which refusal the
        // missing dongle causes.
        Assert.NotEqual(Status.GRD_OK, status);
        Assert.NotEmpty(LicenseManager.ErrorToString(status));
    }
}
