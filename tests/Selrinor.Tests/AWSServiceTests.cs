/*
 * Tests AWSService's bucket listing and its choice of the newest version file against the test
 * environment's S3 server, with keys put there through TestEnvironment.PutFile. The service gets a
 * recording IAnalyticsManager, so the events it tracks can be checked as "category/action/label"
 * strings. Each test instance makes sure the environment is started before building the service.
 * Joining the "App" collection puts the class in series with the app tests, which list the same
 * bucket.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Selrinor.Clients.Core.Helpers;
using Selrinor.Clients.Core.Services;
using Xunit;

namespace Selrinor.Tests
{
    /// <summary>
    /// Shares the "App" collection so these tests never overlap the app tests that read the same
    /// bucket.
    /// </summary>
    [Collection("App")]
    public class AWSServiceTests
    {
        /// <summary>
        /// Only TrackEvent leaves a trace. InitWithId hands back the same instance and screen views
        /// are dropped, so the tests see events alone.
        /// </summary>
        class Analytics : IAnalyticsManager
        {
            public List<string> Events { get; } = new List<string>();

            public IAnalyticsManager InitWithId(string analyticsId)
            {
                return this;
            }

            public void TrackScreen(ScreenName screen)
            {
            }

            public void TrackEvent(EventCategory category, string action, string label)
            {
                Events.Add(category + "/" + action + "/" + label);
            }
        }

        readonly Analytics _analytics = new Analytics();
        readonly AWSService _service;

        public AWSServiceTests()
        {
            TestEnvironment.EnsureStarted();
            _service = new AWSService(_analytics);
        }

        [Fact]
        public async Task ListFilesInBucketWithPrefixListsEveryPage()
        {
            // s3rver answers at most 1000 keys a page, so 1001 keys take two pages.
            var expected = Enumerable.Range(0, 1001).Select(i => "paged/key" + i.ToString("D4")).ToList();
            // The 1001 uploads run up to 16 at a time. Order does not matter because the listing
            // is compared with the already ordered list.
            Parallel.ForEach(expected, new ParallelOptions { MaxDegreeOfParallelism = 16 }, key => TestEnvironment.PutFile(key, new byte[] { 1 }));
            // This key starts with "paged" but not with "paged/", so its absence from the result
            // shows that the whole prefix, slash included, must match.
            TestEnvironment.PutFile("pagedout/key", new byte[] { 1 });

            Assert.Equal(expected, await _service.ListFilesInBucketWithPrefix("paged/"));
            // A prefix with no keys gives an empty result, not null.
            Assert.Empty(await _service.ListFilesInBucketWithPrefix("nothing-here/"));
        }

        [Fact]
        public async Task GetLargestVersionFileWithPrefixPicksNewestByHexFields()
        {
            // The app's firmware check lists the prefix "selrinor_", which these keys fall under,
            // so they are removed again at the end.
            var keys = new[]
            {
                "selrinor_E5_FF_FF.bin",
                "selrinor_E6_00_FF.bin",
                "selrinor_E6_01_19.bin",
                "selrinor_E6_01_1A.bin",
                "selrinor_E6_01_2.bin",     // listed after 1A, but 0x2 < 0x1A
                "selrinor_E7_00.bin",       // two fields: skipped
                "selrinor_E8_00_00_00.bin"  // four fields: skipped
            };
            try
            {
                foreach (var key in keys)
                {
                    TestEnvironment.PutFile(key, Encoding.ASCII.GetBytes(key));
                }

                // Fields compare numerically, the first field first. E6 beats E5 even though
                // E5_FF_FF has larger later fields. Within E6_01, 0x1A (26) beats 0x19 (25) and
                // 0x2. The answer is the three winning fields followed by the full key.
                Assert.Equal(new[] { "E6", "01", "1A", "selrinor_E6_01_1A.bin" }, await _service.GetLargestVersionFileWithPrefix("selrinor_E"));
                // Choosing the file also tracks an analytics event naming it.
                Assert.Contains("Firmware/NewestFWFile/selrinor_E6_01_1A.bin", _analytics.Events);

                // No matching file: empty fields and a name without version.
                Assert.Equal(new[] { "", "", "", "selrinor___.bin" }, await _service.GetLargestVersionFileWithPrefix("selrinor_F"));
            }
            finally
            {
                // Runs even when an assertion fails, so these keys never outlive the test.
                foreach (var key in keys)
                {
                    TestEnvironment.DeleteFile(key);
                }
            }
        }
    }
}
