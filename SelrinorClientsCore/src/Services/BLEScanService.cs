/*
 * Finds the hardware over Bluetooth LE by scanning for the first device whose advertised name
 * contains "Reflection", then connects to it. StartScan resets the per-scan flags and starts the
 * adapter, and the adapter's callbacks drive the rest. A matching discovery stops the scan, raises
 * a found event and connects; a timeout with no match raises scan-completed and not-found events
 * instead. A silent scan raises only the silent found event, with no status or not-found events.
 * The flags are instance fields shared by StartScan and these callbacks, so each new StartScan
 * discards the previous scan's state.
 */
using Selrinor.Clients.Core.Events;
using Selrinor.Clients.Core.Enums;
using Selrinor.Clients.Core.Helpers;
using Plugin.BLE;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Selrinor.Clients.Core.Models;
using Xamarin.Forms;

namespace Selrinor.Clients.Core.Services
{
    public class BLEScanService : IBLEScanService
    {
        /// <summary>
        /// Set by the first matching discovery of a scan and cleared by StartScan; it both blocks
        /// later matches and suppresses the not-found event on timeout.
        /// </summary>
        private bool _foundarqhardware;
        private IBLEDeviceService _bledeviceservice;
        private bool _issilentscan;
        private bool _deviceisconnected;
        private bool _isfirsttimescan;
        private IAnalyticsManager _analyticsmanager;

        private IBluetoothLE _ble;
        private IAdapter _bleadapter;
        /// <summary>
        /// Every device reported during the current scan, one entry per Id, so a repeated report
        /// reuses the first IDevice instance seen.
        /// </summary>
        private List<IDevice> _bledevices;
        private List<SELRINORBleDevice> _arqbledevices;

        public event BLEScannerStatusChangeEvent OnBLEScannerStatusChange;
        public event SELRINORHardwareFoundEvent OnSELRINORHardwareFound;
        public event SELRINORHardwareFoundSilentEvent OnSELRINORHardwareFoundSilent;
        public event SELRINORHardwareNotFoundEvent OnSELRINORHardwareNotFound;

        public BLEScanService(IBLEDeviceService bledevicesvc, IAnalyticsManager analyticsmgr)
        {
            _bledeviceservice = bledevicesvc;
            _analyticsmanager = analyticsmgr;
            _bledevices = new List<IDevice>();
            _arqbledevices = new List<SELRINORBleDevice>();

            // On a simulator no adapter is obtained and no adapter events are subscribed, so _ble
            // and _bleadapter stay null and no discovery or timeout callback ever runs.
            if (DependencyService.Get<IPlatformSpecificInterface>().CheckIfSimulator() == false)
            {
                _ble = CrossBluetoothLE.Current;
                _bleadapter = CrossBluetoothLE.Current.Adapter;
                _bleadapter.ScanMode = Plugin.BLE.Abstractions.Contracts.ScanMode.LowLatency;
                _bleadapter.DeviceDiscovered += _bleadapter_DeviceDiscoveredAsync;
                _bleadapter.ScanTimeoutElapsed += _bleadapter_ScanTimeoutElapsed;
                _bleadapter.DeviceConnectionLost += _bleadapter_DeviceConnectionLost;
            }


        }

        /// <summary>
        /// A lost connection during an over-the-air update is queued to the device service as a
        /// TRANSFER_TIMEOUT message with no characteristic or data; outside an update it is
        /// ignored.
        /// </summary>
        private void _bleadapter_DeviceConnectionLost(object sender, DeviceErrorEventArgs e)
        {
            if (_bledeviceservice.PerformingOTAU)
            {
                _bledeviceservice.AddInQueueMessage(new InQueueMessage { Characteristic = null, Data = null, ResponseType = 0, Status = CgiOtaResponseStatus.TRANSFER_TIMEOUT });

            }
        }

        /// <summary>
        /// Only visible scans report their end: ScanCompleted is raised first, then not-found if no
        /// match arrived, carrying whether this was the first-time scan.
        /// </summary>
        private void _bleadapter_ScanTimeoutElapsed(object sender, EventArgs e)
        {
            if (!_issilentscan)
            {
                BLEScannerStatusChange(new BLEScannerStatusChangeEventArgs(BLEScannerStatus.ScanCompleted));
                if (!_foundarqhardware)
                {
                    _deviceisconnected = false;
                    SELRINORHardwareNotFound(new SELRINORHardwareNotFoundEventArgs(_isfirsttimescan));
                }
            }



        }

        public async Task StartScan(bool silentScan, bool firstTime)
        {
            _issilentscan = silentScan;
            // Awaiting here hands an unfinished task back to the caller before any scan state is
            // reset.
            await Task.Delay(10);
            _bledevices.Clear();
            _arqbledevices.Clear();
            _foundarqhardware = false;
            _deviceisconnected = false;
            _isfirsttimescan = firstTime;


            if (!_issilentscan)
            {
                // Timeouts are in milliseconds: 15 s for a visible scan, 30 s for a silent one. A
                // simulator has no adapter, so no timeout is set there.
                if (_bleadapter != null)
                    _bleadapter.ScanTimeout = 15000;
                BLEScannerStatusChange(new BLEScannerStatusChangeEventArgs(BLEScannerStatus.Scanning));
            }
            else if (_bleadapter != null)
            {
                _bleadapter.ScanTimeout = 30000;
            }

            // On a simulator the method ends after the Scanning status, and since no adapter
            // timeout can fire, no ScanCompleted follows.
            if (DependencyService.Get<IPlatformSpecificInterface>().CheckIfSimulator() == false)
            {
                await _bleadapter.StartScanningForDevicesAsync();
            }
        }


        /// <summary>
        /// Runs as async void, so nothing waits on the stop and connect awaited below.
        /// </summary>
        private async void _bleadapter_DeviceDiscoveredAsync(object sender, DeviceEventArgs e)
        {
            // Add in device list
            IDevice dev = _bledevices.FirstOrDefault(x => x.Id.Equals(e.Device.Id));

            if (dev == null)
            {
                _bledevices.Add(e.Device);
                dev = e.Device;
            }

            // now check if the device is the one we want and then connect to it
            if (e.Device.Name != null)
            {
                if (e.Device.Name.Contains("Reflection") && !_foundarqhardware)
                {
                    // Only the first match of a scan is taken; a match reported again while the
                    // scan is stopping finds the flag already set.
                    _foundarqhardware = true;
                    // Stop Scanning
                    await _bleadapter.StopScanningForDevicesAsync();

                    // Subscribers hear of the device before the connection is attempted, so a
                    // found event does not mean the device is connected.
                    if (!_issilentscan)
                    {
                        _analyticsmanager.TrackEvent(EventCategory.BLEScan, "SelrinorFound", dev.Id.ToString());
                        SELRINORHardwareFound(new SELRINORHardwareFoundEventArgs(dev));

                    }
                    else
                    {
                        _analyticsmanager.TrackEvent(EventCategory.BLEScan, "SelrinorFoundSilent", dev.Id.ToString());

                        SELRINORHardwareFoundSilent(new SELRINORHardwareFoundSilentEventArgs(dev));
                    }

                    // connect to dev
                    try
                    {
                        // If connecting throws DeviceConnectionException it is only logged; the
                        // found flag stays set, so this scan takes no other match and raises no
                        // not-found event on timeout.
                        await _bleadapter.ConnectToDeviceAsync(dev);
                    }
                    catch (Plugin.BLE.Abstractions.Exceptions.DeviceConnectionException ex)
                    {
                        Debug.WriteLine("Failed to connect to " + dev.Name + " " + dev.Id);
                        return;
                    }
                }
            }
        }

        #region event invocation

        /// <summary>
        /// Each invoker checks for subscribers before raising its event; being protected virtual,
        /// they let a subclass intercept every event.
        /// </summary>
        protected virtual void BLEScannerStatusChange(BLEScannerStatusChangeEventArgs e)
        {
            if (OnBLEScannerStatusChange != null)
                this.OnBLEScannerStatusChange(this, e);
        }

        protected virtual void SELRINORHardwareFound(SELRINORHardwareFoundEventArgs e)
        {
            if (OnSELRINORHardwareFound != null)
                this.OnSELRINORHardwareFound(this, e);
        }

        protected virtual void SELRINORHardwareFoundSilent(SELRINORHardwareFoundSilentEventArgs e)
        {
            if (OnSELRINORHardwareFoundSilent != null)
                this.OnSELRINORHardwareFoundSilent(this, e);
        }

        protected virtual void SELRINORHardwareNotFound(SELRINORHardwareNotFoundEventArgs e)
        {
            if (OnSELRINORHardwareNotFound != null)
                this.OnSELRINORHardwareNotFound(this, e);
        }
        #endregion
    }
}
