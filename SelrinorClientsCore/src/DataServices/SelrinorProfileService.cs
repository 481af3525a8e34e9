/*
 * Keeps one user profile record in the local Realm database. Reading returns the first stored
 * ORMUserProfile, and saves a new empty one when none exists. Updating finds or creates that
 * record and, in one write transaction, copies only those fields of the passed profile that differ
 * from the "unchanged" markers that GetInitializedSelrinorProfile sets.
 */
using System.Linq;
using Selrinor.Clients.Core.DataServices.Base;
using Selrinor.Clients.Core.Models;
using Selrinor.Clients.Core.Helpers;
using Realms;

namespace Selrinor.Clients.Core.DataServices
{
    public class SelrinorProfileService : ISelrinorProfileService
    {
        public ORMUserProfile GetSelrinorProfile()
        {
            var realmConfig = new RealmConfiguration
            {
                SchemaVersion = Constants.RealmSchema.Version
            };
            var realm = Realm.GetInstance(realmConfig);
            var selrinorProfile = realm.All<ORMUserProfile>().FirstOrDefault();
            if (selrinorProfile == null)
            {
                // A new profile holds 0 for both counts and no image. It must be added inside
                // Write, because Realm rejects changes made outside a write transaction.
                selrinorProfile = new ORMUserProfile();
                realm.Write(() =>
                {
                    realm.Add(selrinorProfile);
                });
            }
            return selrinorProfile;
        }

        public void UpdateSelrinorProfile(ORMUserProfile selrinorProfile)
        {
            var realmConfig = new RealmConfiguration
            {
                SchemaVersion = Constants.RealmSchema.Version
            };
            using var realm = Realm.GetInstance(realmConfig);

            var selrinorRealm = realm.All<ORMUserProfile>().FirstOrDefault();

	    if (selrinorRealm == null)
            {
                // Creates and saves an empty record, through a separate realm instance, when none
                // is stored yet.
                selrinorRealm = GetSelrinorProfile();
            }
            using (Transaction transaction = realm.BeginWrite())
            {
                if (selrinorProfile.DipImage != null)
                {
                    selrinorRealm.DipImage = selrinorProfile.DipImage;
                }

                // -1 means keep the stored value: passing 8 stores 8, while passing -1 leaves the
                // old count.
                if (selrinorProfile.DipPositions != -1)
                {
                    selrinorRealm.DipPositions = selrinorProfile.DipPositions;
                }


                if (selrinorProfile.DipSwitchCount != -1)
                {
                    selrinorRealm.DipSwitchCount = selrinorProfile.DipSwitchCount;
                }


                // A non-empty list replaces the stored switches, so stored [1,0,1] with incoming
                // [0,0] becomes [0,0]. The Clear call stops the new values from being appended to
                // the old ones.
                if (selrinorProfile.DipSwitches != null && selrinorProfile.DipSwitches.Count>0)
                {
                    selrinorRealm.DipSwitches.Clear();
                    foreach (var dip in selrinorProfile.DipSwitches)
                    {
                        selrinorRealm.DipSwitches.Add(new ORMDipSwitch()
                        {SwitchValue = dip.SwitchValue}
                        );
                    }
                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Returns a detached template with every field set to "unchanged", meant for
        /// UpdateSelrinorProfile; only the set fields overwrite.
        /// </summary>
        public ORMUserProfile GetInitializedSelrinorProfile()
        {
            return new ORMUserProfile()
            {
                DipImage = null, DipPositions = -1, DipSwitchCount = -1
            };
        }
    }
}
