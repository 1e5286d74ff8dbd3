/*
 * Exercises the stored settings data by reading, changing and reading back through the services:
 * the resolution list with its enabled flags, and the launch count with the donation flag.
 */
namespace BrineTor.Tests
{
    using System.Linq;
    using BrineTor.BL.Services;
    using BrineTor.Data;
    using Xunit;

    public class DataTests
    {
        [Fact]
        public void DisabledResolutionIsNotDownloaded()
        {
            // The store is expected to hold 19 resolutions, all enabled at first, so the enabled
            // names equal every name in stored order.
            var resolutions = ResolutionServices.GetResolutions().Cast<Resolution>().ToList();
            Assert.Equal(19, resolutions.Count);
            Assert.Equal(resolutions.Select(r => r.Name), ResolutionServices.GetEnabledResolutions());

            var disabled = resolutions.Single(r => r.Name == "1920x1080");
            disabled.Enabled = false;
            // Only the changed row is passed; the other 18 keep their stored flags.
            ResolutionServices.UpdateResolutions(new[] { disabled });
            try
            {
                Assert.Equal(18, ResolutionServices.GetEnabledResolutions().Count);
                Assert.DoesNotContain("1920x1080", ResolutionServices.GetEnabledResolutions());
            }
            finally
            {
                // Re-enabling in finally restores the shared store even when an assertion failed,
                // so later tests again see all 19 enabled.
                disabled.Enabled = true;
                ResolutionServices.UpdateResolutions(new[] { disabled });
            }
        }

        [Fact]
        public void LaunchCountAndDonationAreKept()
        {
            var count = DatabaseServices.GetCount();
            // Adding 4 to whatever count is stored keeps the test independent of earlier runs.
            DatabaseServices.UpdateCount(count + 4);
            Assert.Equal(count + 4, DatabaseServices.GetCount());

            Assert.False(DatabaseServices.GetDonate());
            DatabaseServices.UpdateDonate();
            Assert.True(DatabaseServices.GetDonate());
        }
    }
}
