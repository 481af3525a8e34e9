/*
 * Checks that SelrinorProfileService merges partial updates into one stored Realm profile. Update
 * fills a fresh object from GetInitializedSelrinorProfile with the chosen fields, saves it, and
 * reads back the stored profile, and AssertProfile compares all four fields. The steps form one
 * sequence, each one building on the store the previous step left.
 */
using System.Linq;
using Realms;
using Selrinor.Clients.Core.DataServices;
using Selrinor.Clients.Core.Models;
using Xunit;

namespace Selrinor.Tests
{
    [Collection("App")]
    public class SelrinorProfileServiceTests
    {
        /// <summary>
        /// xUnit makes a new test instance for each test, so each test gets its own service object.
        /// </summary>
        readonly SelrinorProfileService _service = new SelrinorProfileService();

        public SelrinorProfileServiceTests()
        {
            TestEnvironment.EnsureStarted();
        }

        /// <summary>
        /// Switches are added to the fresh object's list. With no switches given, the list stays
        /// empty, which the service treats as no change.
        /// </summary>
        ORMUserProfile Update(int positions, int count, byte[] image, params int[] switches)
        {
            var update = _service.GetInitializedSelrinorProfile();
            update.DipPositions = positions;
            update.DipSwitchCount = count;
            update.DipImage = image;
            foreach (var value in switches)
            {
                update.DipSwitches.Add(new ORMDipSwitch { SwitchValue = value });
            }
            _service.UpdateSelrinorProfile(update);
            return _service.GetSelrinorProfile();
        }

        static void AssertProfile(ORMUserProfile profile, int positions, int count, byte[] image, params int[] switches)
        {
            Assert.Equal(positions, profile.DipPositions);
            Assert.Equal(count, profile.DipSwitchCount);
            Assert.Equal(image, profile.DipImage);
            Assert.Equal(switches, profile.DipSwitches.Select(s => s.SwitchValue));
        }

        [Fact]
        public void UpdateMergesSetFieldsIntoTheStoredProfile()
        {
            var image = new byte[] { 1, 2, 3 };
            AssertProfile(Update(2, 9, image, 1, 0, 1), 2, 9, image, 1, 0, 1);

            // -1, null and an empty list leave the stored values.
            AssertProfile(Update(-1, -1, null), 2, 9, image, 1, 0, 1);
            // Only the count changes here: 9 becomes 12, and positions stay 2.
            AssertProfile(Update(-1, 12, null), 2, 12, image, 1, 0, 1);
            // Only the positions change: 2 becomes 3, and the count stays 12.
            AssertProfile(Update(3, -1, null), 3, 12, image, 1, 0, 1);

            // A new switch list replaces the old one, it is not appended.
            var photo = new byte[] { 9 };
            AssertProfile(Update(-1, -1, photo, 130, 128), 3, 12, photo, 130, 128);

            // One stored profile, as a new Realm instance reads it.
            var stored = Realm.GetInstance(new RealmConfiguration { SchemaVersion = 8 }).All<ORMUserProfile>().ToList();
            Assert.Single(stored);
            AssertProfile(stored[0], 3, 12, photo, 130, 128);
        }
    }
}
