/*
 * Contract for listing bucket files by prefix and downloading a firmware file, with start,
 * complete and failed events that subscribers can use to follow a download.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Selrinor.Clients.Core.Services;
using Realms;
using Selrinor.Clients.Core.Models;
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using Amazon.CognitoIdentity;
using Amazon.Runtime;
using Plugin.Settings.Abstractions;
using Selrinor.Clients.Core.DataServices.Base;
using Selrinor.Clients.Core.Events;

namespace Selrinor.Clients.Core.Services
{
    public interface IAWSService
    {
        event AWSDownloadCompleteEvent OnAWSDownloadComplete;
        event AWSDownloadFailedEvent OnAWSDownloadFailed;
        event AWSDownloadStartEvent OnAWSDownloadStart;

        Task<List<string>> ListFilesInBucketWithPrefix(string bucketPrefix);
        /// <summary>
        /// Returns a list of strings rather than a single name, so callers must handle an empty or
        /// multi-item result.
        /// </summary>
        Task<List<string>> GetLargestVersionFileWithPrefix(string bucketPrefix);
        Task<bool> DownloadFWFile(string firmwarefile);
    }

}
