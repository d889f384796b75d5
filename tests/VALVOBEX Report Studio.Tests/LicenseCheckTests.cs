/*
 * Checks that Checker.GetLicense answers LicenseResult.Invalid in the test run.
 */
using Valvobex.LicenseCheck;
using Xunit;

namespace Valvobex.Reporting.Wizard.Tests
{
    public class LicenseCheckTests
    {
        [Fact]
        public void TheLicenceCheckStandInAnswersInvalid()
        {
            Assert.Equal(Checker.LicenseResult.Invalid, Checker.GetLicense());
        }
    }
}
