/*
 * Checks that each hyperlink setting returns its default until it is assigned, and the assigned
 * value afterwards. The test points HOME at a fresh folder so no stored links exist yet, then
 * restores HOME in finally.
 */
using System;
using System.IO;
using Selrinor.Clients.Core.Helpers;
using Xunit;

namespace Selrinor.Tests
{
    [Collection("App")]
    public class SettingsTests
    {
        public SettingsTests()
        {
            // EnsureStarted sets HOME to TestEnvironment.Home, which is the value finally
            // restores.
            TestEnvironment.EnsureStarted();
        }

        [Fact]
        public void HyperlinksGiveDefaultsUntilSetThenStoredValues()
        {
            // Other tests of this run may have stored links, so this one uses a personal folder of
            // its own and puts HOME back afterwards.
            var home = Path.Combine(TestEnvironment.Home, "settings-home");
            // Documents is created under the new HOME, as the run-wide setup does for its own
            // folder.
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", home);
            try
            {
                // Defaults are read before any assignment, so a link already stored in this folder
                // would make these checks fail.
                Assert.Equal("https://support.example/terms.html", Settings.HyperlnkLicenseAgreement);
                Assert.Equal("https://support.example", Settings.HyperlnkGreattipsHowtos);
                Assert.Equal("https://support.example/programming/garagedooropener/learn", Settings.HyperlnkTaphereForinstruc);
                Assert.Equal("https://support.example/faqs", Settings.HyperlnkFaq);
                Assert.Equal("https://support.example/programming/lighting", Settings.HyperlnkYoucanAlsoprogramlights);

                // Each assignment stores a link, and reading it right afterwards must give the
                // stored value, not the default.
                Settings.HyperlnkLicenseAgreement = "https://a.example/1";
                Settings.HyperlnkGreattipsHowtos = "https://a.example/2";
                Settings.HyperlnkTaphereForinstruc = "https://a.example/3";
                Settings.HyperlnkFaq = "https://a.example/4";
                Settings.HyperlnkYoucanAlsoprogramlights = "https://a.example/5";

                Assert.Equal("https://a.example/1", Settings.HyperlnkLicenseAgreement);
                Assert.Equal("https://a.example/2", Settings.HyperlnkGreattipsHowtos);
                Assert.Equal("https://a.example/3", Settings.HyperlnkTaphereForinstruc);
                Assert.Equal("https://a.example/4", Settings.HyperlnkFaq);
                Assert.Equal("https://a.example/5", Settings.HyperlnkYoucanAlsoprogramlights);
            }
            finally
            {
                // Restores the run's own HOME rather than whatever HOME held before the test
                // started.
                Environment.SetEnvironmentVariable("HOME", TestEnvironment.Home);
            }
        }
    }
}
