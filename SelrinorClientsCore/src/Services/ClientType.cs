/*
 * Names the two client platforms, iOS and Android.
 */
using System.Net.Http;
using System.Net.Http.Headers;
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
using Plugin.Permissions.Abstractions;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Plugin.Permissions;

namespace Selrinor.Clients.Core.Services
{
    public enum ClientType
    {
        /// <summary>
        /// Members take the default values 0 for IOS and 1 for ANDROID, so reordering them changes
        /// any stored or compared numeric value.
        /// </summary>
        IOS,
        ANDROID
    }
}
