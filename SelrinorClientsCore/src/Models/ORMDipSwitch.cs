/*
 * A Realm-stored record for one DIP switch value, kept in a profile's switch list. The Preserve
 * attributes keep its members from linker removal.
 */
using Realms;

namespace Selrinor.Clients.Core.Models
{
    [Preserve(AllMembers = true)]
    public class ORMDipSwitch : RealmObject

    {
        #region properties
        [Preserve]
        public int SwitchValue { get; set; }

        #endregion

        #region Constructors

        [Preserve]
        public ORMDipSwitch()
        {

        }

        #endregion

    }
}
