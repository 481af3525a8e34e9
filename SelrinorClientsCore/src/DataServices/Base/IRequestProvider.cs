/*
 * Contract for asynchronous GET, POST and PUT calls by URI, each returning a task of TResult, with
 * variants that also take an access token string.
 */
using System.Threading.Tasks;

namespace Selrinor.Clients.Core.DataServices.Base
{
    public interface IRequestProvider
    {
        Task<TResult> GetAsync<TResult>(string uri);
        Task<TResult> GetWithTokenAsync<TResult>(string uri, string access_token);

        /// <summary>
        /// Here the request body and the result share one type; the two-type overloads let them
        /// differ.
        /// </summary>
        Task<TResult> PostAsync<TResult>(string uri, TResult data);
        Task<TResult> PostAsync<TRequest, TResult>(string uri, TRequest data);
        Task<TResult> PostWithTokenAsync<TRequest, TResult>(string uri, string access_token, TRequest data);

        Task<TResult> PutAsync<TResult>(string uri, TResult data);
        Task<TResult> PutAsync<TRequest, TResult>(string uri, TRequest data);
        Task<TResult> PutWithTokenAsync<TRequest, TResult>(string uri, string access_token, TRequest data);
    }
}
