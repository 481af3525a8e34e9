/*
 * Contract for scanning for SELRINOR hardware over BLE, with results reported through events for
 * scanner status changes, hardware found, hardware found during a silent scan, and hardware not
 * found.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.Extensions;
using Selrinor.Clients.Core.Services;
using Plugin.BLE.Abstractions.EventArgs;
using Selrinor.Clients.Core.DataServices.Base;
using Plugin.BLE.Abstractions;
using Selrinor.Clients.Core.Models;
using Plugin.Settings.Abstractions;
using Selrinor.Clients.Core.Events;

namespace Selrinor.Clients.Core.Services
{
    public interface IBLEScanService
    {
        event BLEScannerStatusChangeEvent OnBLEScannerStatusChange;
        event SELRINORHardwareFoundEvent OnSELRINORHardwareFound;
        event SELRINORHardwareFoundSilentEvent OnSELRINORHardwareFoundSilent;
        event SELRINORHardwareNotFoundEvent OnSELRINORHardwareNotFound;

        /// <summary>
        /// isnewpairing defaults to false, so StartScan(true) runs a silent scan that is not a new
        /// pairing.
        /// </summary>
        Task StartScan(bool issilentscan, bool isnewpairing = false);
    }

}
