/*
 * Contract for working with one BLE device: Init takes the IDevice to work with, and the service
 * can then check for, download and bootload firmware, write a DIP configuration and send a
 * disconnect byte. Progress is reported through events for firmware checks, DIP writes and each
 * OTAU transfer stage, including percentage, warnings, errors and image verification. Read-only
 * properties expose the device, its firmware version, the firmware file name, whether an OTAU is
 * running and a text of all services and characteristics.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Selrinor.Clients.Core.Services;
using Plugin.BLE.Abstractions.Contracts;
using Selrinor.Clients.Core.Models;
using Selrinor.Clients.Core.Effects;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;
using Plugin.Settings.Abstractions;
using Selrinor.Clients.Core.Events;
using Selrinor.Clients.Core.Helpers;

namespace Selrinor.Clients.Core.Services
{
    public interface IBLEDeviceService
    {

        event BLECheckFirmwareCompleteEvent OnBLECheckFirmwareComplete;
        event BLECheckFirmwareFailedEvent OnBLECheckFirmwareFailed;
        event BLECheckFirmwareStartEvent OnBLECheckFirmwareStart;
        event BLEWriteDIPCompleteEvent OnBLEWriteDIPComplete;
        event OTAUImageTransferErrorEvent OnOTAUImageTransferError;
        event OTAUImageTransferStartEvent OnOTAUImageTransferStart;
        event OTAUImageTransferWarningEvent OnOTAUImageTransferWarning;
        event OTAUImageTransferCompleteEvent OnOTAUImageTransferComplete;
        event OTAUImageTransferPercentEvent OnOTAUImageTransferPercent;
        event OTAUImageVerifyCompleteEvent OnOTAUImageVerifyComplete;
        
        void AddInQueueMessage(InQueueMessage inqueueMsg);

        IDevice BleDevice { get; }
        string FwVersion { get; }
        string FirmwareFilename { get; }
        bool PerformingOTAU { get; }
        string AllServicesAndChars { get; }

        Task BootloadFirmware();

        Task DownloadFirmware();

        Task Init(IDevice device);

        Task WriteDIPConfiguration(int dipPositionCount, int dipSwitchCount, List<int> dipValues);
        Task WriteDisconnectByte();

        /// <summary>
        /// Returns a bool result, and the same check is also reported through the
        /// OnBLECheckFirmwareStart, Complete and Failed events.
        /// </summary>
        Task<bool> CheckForFirmwareUpdate();
    }

}
