using Smart_Tool_Updata.Models;
using Smart_Tool_Updata.Services;
using Xunit;

namespace Smart_Tool_Updata.Tests
{
    public class VersionCheckServiceTests
    {
        [Fact]
        public void IsUpdateAvailable_OnlyForAnotherVersion()
        {
            var service = new VersionCheckService();
            var current = service.GetCurrentVersion();

            Assert.False(service.IsUpdateAvailable(new VersionInfo { Version = current.ToUpperInvariant() }));
            Assert.True(service.IsUpdateAvailable(new VersionInfo { Version = "9.9.9" }));
            Assert.False(service.IsUpdateAvailable(new VersionInfo { Version = "" }));
            Assert.False(service.IsUpdateAvailable(null));
        }
    }
}
