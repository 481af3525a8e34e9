// Stands in for Plugin.BLE's adapter: scans find the simulated peripheral, connections reach it.
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;

namespace Plugin.BLE.Simulation
{
    internal class SimulatedAdapter : IAdapter
    {
        // How often a running scan looks for the peripheral's advertisement.
        private const int AdvertisingIntervalMs = 30;
        private const int ConnectTimeMs = 50;

        private readonly object _gate = new object();
        private CancellationTokenSource _scan;

        /// <summary>
        /// This stub only stores ScanMode and the simulated scan never reads it, while Plugin.BLE
        /// uses it to configure scanning on Android.
        /// </summary>
        public ScanMode ScanMode { get; set; }

        public int ScanTimeout { get; set; } = 10000;

        public event EventHandler<DeviceEventArgs> DeviceDiscovered;
        public event EventHandler ScanTimeoutElapsed;
        public event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;

        /// <summary>
        /// Scans until stopped or until ScanTimeout ms have passed; only the timeout raises
        /// ScanTimeoutElapsed. The peripheral's name and firmware are read from the settings now.
        /// </summary>
        public async Task StartScanningForDevicesAsync()
        {
            var scan = new CancellationTokenSource();
            lock (_gate)
            {
                _scan?.Cancel();
                _scan = scan;
            }

            var name = Environment.GetEnvironmentVariable("SELRINOR_BLE_DEVICE");
            if (CrossBluetoothLE.Current.IsOn && !string.IsNullOrEmpty(name))
            {
                var firmware = SimulatedPeripheral.FirmwareSetting();
                var notAwaited = Task.Run(() => ListenForPeripheral(scan, name, firmware));
            }

            // Task.Delay may end a little early; the scan lasts at least ScanTimeout.
            var timeout = ScanTimeout;
            var watch = Stopwatch.StartNew();
            try
            {
                while (watch.ElapsedMilliseconds < timeout)
                {
                    await Task.Delay((int)(timeout - watch.ElapsedMilliseconds) + 1, scan.Token).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
                return;
            }

            lock (_gate)
            {
                if (_scan != scan)
                {
                    return;
                }
                _scan = null;
            }
            ScanTimeoutElapsed?.Invoke(this, System.EventArgs.Empty);
        }

        public Task StopScanningForDevicesAsync()
        {
            lock (_gate)
            {
                _scan?.Cancel();
                _scan = null;
            }
            return Task.CompletedTask;
        }

        public async Task ConnectToDeviceAsync(IDevice device)
        {
            var simulated = device as SimulatedDevice;
            // A null device ends here as a DeviceConnectionException, where Plugin.BLE throws
            // ArgumentNullException. A device that is already connected goes through the connect
            // again here, where Plugin.BLE returns at once.
            if (simulated == null)
            {
                throw new DeviceConnectionException("Unknown device " + device?.Name);
            }

            simulated.State = DeviceState.Connecting;
            await Task.Delay(ConnectTimeMs).ConfigureAwait(false);
            if (!CrossBluetoothLE.Current.IsOn || !SimulatedPeripheral.Connect(simulated))
            {
                simulated.State = DeviceState.Disconnected;
                throw new DeviceConnectionException("Could not connect to " + simulated.Name);
            }
        }

        internal void RaiseConnectionLost(SimulatedDevice device)
        {
            DeviceConnectionLost?.Invoke(this, new DeviceErrorEventArgs(device));
        }

        /// <summary>
        /// Reports the peripheral once, on a background thread, as soon as it advertises during the scan.
        /// </summary>
        private async Task ListenForPeripheral(CancellationTokenSource scan, string name, byte[] firmware)
        {
            while (!scan.IsCancellationRequested)
            {
                await Task.Delay(AdvertisingIntervalMs).ConfigureAwait(false);
                lock (_gate)
                {
                    if (_scan != scan)
                    {
                        return;
                    }
                }
                if (SimulatedPeripheral.IsAdvertising)
                {
                    DeviceDiscovered?.Invoke(this, new DeviceEventArgs(new SimulatedDevice(this, name, firmware)));
                    return;
                }
            }
        }
    }
}
