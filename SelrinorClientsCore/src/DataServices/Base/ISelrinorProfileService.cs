/*
 * Contract for reading, updating and getting an initialized ORMUserProfile, all synchronously.
 */
using Selrinor.Clients.Core.Models;

namespace Selrinor.Clients.Core.DataServices.Base
{
    public interface ISelrinorProfileService
    {
        ORMUserProfile GetSelrinorProfile();

        void UpdateSelrinorProfile(ORMUserProfile selrinorProfile);

        ORMUserProfile GetInitializedSelrinorProfile();
    }
}
