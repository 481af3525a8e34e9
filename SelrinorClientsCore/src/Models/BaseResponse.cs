/*
 * Holds a numeric return code and a message from a response.
 */
namespace Selrinor.Clients.Core.Models
{
    public class BaseResponse
    {
        public int returnCode { get; set; }
        public string returnMsg { get; set; }
    }
}
