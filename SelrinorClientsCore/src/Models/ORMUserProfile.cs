/*
 * A Realm-stored user profile holding DIP switch settings: the position and switch counts, an
 * image as bytes, and a list of switch records.
 */
using System.Collections.Generic;
using Realms;

namespace Selrinor.Clients.Core.Models
{
    [Preserve(AllMembers = true)]
    public class ORMUserProfile : RealmObject

    {
        #region properties
        [Preserve]
        public int DipPositions { get; set; }

        [Preserve]
        public int DipSwitchCount { get; set; }

        [Preserve]
        public byte[] DipImage { get; set; }

        /// <summary>
        /// The list is getter-only, so Realm supplies it; callers change it with Clear and Add
        /// inside a write transaction instead of replacing it.
        /// </summary>
        [Preserve]
        public IList<ORMDipSwitch> DipSwitches { get; }
      
        #endregion

        #region Constructors

        [Preserve]
        public ORMUserProfile()
        {
            
        }
 
        #endregion
        
    }
}
