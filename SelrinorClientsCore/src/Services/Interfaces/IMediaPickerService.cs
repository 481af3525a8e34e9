/*
 * Lets the user pick an image, which is returned as a Base64 string.
 */
using System.Threading.Tasks;

namespace Selrinor.Clients.Core.Services.Interfaces
{
    public interface IMediaPickerService
    {
        Task<string> PickImageAsBase64String();
    }
}
