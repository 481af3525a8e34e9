// Stands in for the garage-door accessory at the other end of Plugin.BLE: one peripheral that takes
// the connect, disconnect and DIP writes and the OTA image, prints what it receives and can be
// switched off. Settings: SELRINOR_BLE_DEVICE, SELRINOR_BLE_FIRMWARE, SELRINOR_BLE_OTA_STATUS.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;

namespace Plugin.BLE.Simulation
{
    public static class SimulatedPeripheral
    {
        // Time from the transfer-complete answer to the restart, and the restart itself.
        private const int ActivateImageMs = 3000;
        private const int RestartMs = 2000;

        // An answer follows the acknowledgement of the write that asked for it.
        private const int NotifyDelayMs = 20;

        private static readonly object _gate = new object();
        private static readonly List<string> _received = new List<string>();
        private static bool _poweredOn = true;
        private static bool _restarting;
        private static int _generation;
        private static int _blocksReceived;
        private static Connection _connection;

        /// <summary>
        /// The peripheral powers off: an open connection is lost and it no longer advertises.
        /// </summary>
        public static void SwitchOff()
        {
            Connection lost;
            lock (_gate)
            {
                _poweredOn = false;
                lost = _connection;
                _connection = null;
                Log("switched off");
            }
            Drop(lost, true);
        }

        public static void SwitchOn()
        {
            lock (_gate)
            {
                _poweredOn = true;
                Log("switched on");
            }
        }

        /// <summary>
        /// Back to a fresh, powered-on peripheral with no connection and nothing received.
        /// </summary>
        public static void Reset()
        {
            Connection old;
            lock (_gate)
            {
                _generation++;
                old = _connection;
                _connection = null;
                _poweredOn = true;
                _restarting = false;
                _blocksReceived = 0;
                _received.Clear();
            }
            Drop(old, false);
        }

        /// <summary>
        /// Every "[device] ..." line printed since the last Reset.
        /// </summary>
        public static IReadOnlyList<string> Received
        {
            get
            {
                lock (_gate)
                {
                    return _received.ToList();
                }
            }
        }

        /// <summary>
        /// OTA image blocks taken in sequence since the last Reset.
        /// </summary>
        public static int BlocksReceived
        {
            get
            {
                lock (_gate)
                {
                    return _blocksReceived;
                }
            }
        }

        internal static bool IsAdvertising
        {
            get
            {
                lock (_gate)
                {
                    return _poweredOn && !_restarting;
                }
            }
        }

        /// <summary>
        /// SELRINOR_BLE_FIRMWARE as three bytes, "XX.YY.ZZ" in hex; default 01.00.00.
        /// </summary>
        internal static byte[] FirmwareSetting()
        {
            var parts = (Environment.GetEnvironmentVariable("SELRINOR_BLE_FIRMWARE") ?? "").Split('.');
            var firmware = new byte[3];
            if (parts.Length == 3
                && byte.TryParse(parts[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out firmware[0])
                && byte.TryParse(parts[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out firmware[1])
                && byte.TryParse(parts[2], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out firmware[2]))
            {
                return firmware;
            }
            return new byte[] { 0x01, 0x00, 0x00 };
        }

        /// <summary>
        /// A new connection with fresh services; it replaces any earlier one.
        /// </summary>
        internal static bool Connect(SimulatedDevice device)
        {
            Connection old;
            lock (_gate)
            {
                if (!_poweredOn || _restarting)
                {
                    return false;
                }
                old = _connection;
                _connection = new Connection(device, _generation);
                device.Connection = _connection;
                device.State = DeviceState.Connected;
                Log("connected");
            }
            if (old != null && old.Device != device)
            {
                Drop(old, false);
            }
            return true;
        }

        internal static void CheckOpen(Connection connection)
        {
            lock (_gate)
            {
                if (_connection != connection)
                {
                    throw new InvalidOperationException(connection.Device.Name + " is not connected");
                }
            }
        }

        internal static byte[] Read(Connection connection, SimulatedCharacteristic characteristic)
        {
            lock (_gate)
            {
                CheckOpen(connection);
                if (characteristic.ShortId == 0xFEF4)
                {
                    Log("fef4 -> version " + Hex(connection.Device.Firmware));
                    return connection.Device.Firmware.ToArray();
                }
                return characteristic.Value;
            }
        }

        /// <summary>
        /// Takes one write; answers go out later as notifications on fef2.
        /// </summary>
        internal static void Receive(Connection connection, SimulatedCharacteristic characteristic, byte[] data)
        {
            lock (_gate)
            {
                CheckOpen(connection);
                switch (characteristic.ShortId)
                {
                    case 0xFEF8:
                        Log("fef8 <- connect " + Hex(data));
                        break;
                    case 0xFEF7:
                        Log("fef7 <- disconnect " + Hex(data));
                        break;
                    case 0xFFF1:
                        // DIP frame: 13 02 <count> <count values>
                        var frameOk = data.Length >= 3 && data[0] == 0x13 && data[1] == 0x02 && data.Length == 3 + data[2];
                        Log("fff1 <- " + Hex(data) + (frameOk ? "" : " (not a DIP frame)"));
                        break;
                    case 0xFEF1:
                        ReceiveImageBlock(connection, data);
                        break;
                    case 0xFEF3:
                        ReceiveCommand(connection, data);
                        break;
                    default:
                        Log(characteristic.ShortId.ToString("x4") + " <- " + Hex(data));
                        break;
                }
            }
        }

        private static void ReceiveImageBlock(Connection connection, byte[] data)
        {
            if (data.Length != 20 || data[0] != 0x03)
            {
                Log("fef1 <- " + Hex(data) + " (not an image block)");
                return;
            }

            var sequence = Sequence(data);
            if (!connection.Upgrading)
            {
                Log("fef1 <- image block " + sequence + " ignored: no upgrade in progress");
            }
            else if (connection.AwaitingResync)
            {
                // Blocks after a gap are dropped until the missing one comes as a resync request.
            }
            else if (sequence == connection.Expected)
            {
                TakeBlock(connection);
                if (connection.Blocks % 100 == 0)
                {
                    Log("fef1 <- image blocks: " + connection.Blocks + " received");
                }
            }
            else if (sequence > connection.Expected)
            {
                connection.AwaitingResync = true;
                Log("fef1 <- image block " + sequence + ", expected " + connection.Expected + " -> resync request");
                Notify(connection, Answer(0x04, 0x05, connection.Expected));
            }
        }

        private static void ReceiveCommand(Connection connection, byte[] data)
        {
            var command = data.Length > 0 ? data[0] : -1;
            if (command == 0x01)
            {
                var status = OtaStatusSetting();
                Log("fef3 <- upgrade request " + Hex(data) + " -> status " + status.ToString("X2"));
                connection.Upgrading = status == 0x00;
                connection.AwaitingResync = false;
                connection.Expected = 1;
                connection.Blocks = 0;
                Notify(connection, new byte[] { 0x02, status, 0x00, 0x00, 0x00 });
            }
            else if (command == 0x05 && data.Length == 20)
            {
                var sequence = Sequence(data);
                if (connection.Upgrading && sequence == connection.Expected)
                {
                    TakeBlock(connection);
                    connection.AwaitingResync = false;
                    Log("fef3 <- resync block " + sequence + " -> status 00");
                    Notify(connection, Answer(0x06, 0x00, sequence));
                }
                else if (connection.Upgrading)
                {
                    Log("fef3 <- resync block " + sequence + ", expected " + connection.Expected + " -> status 05");
                    Notify(connection, Answer(0x06, 0x05, connection.Expected));
                }
                else
                {
                    Log("fef3 <- resync block " + sequence + ": no upgrade in progress -> status 01");
                    Notify(connection, new byte[] { 0x06, 0x01, 0x00, 0x00, 0x00 });
                }
            }
            else if (command == 0x07)
            {
                if (connection.Upgrading && !connection.AwaitingResync && connection.Blocks > 0)
                {
                    Log("fef3 <- transfer complete: " + connection.Blocks + " blocks (" + connection.Blocks * 16 + " bytes) received -> status 00");
                    connection.Upgrading = false;
                    Notify(connection, new byte[] { 0x08, 0x00, 0x00, 0x00, 0x00 });
                    var notAwaited = Restart(connection);
                }
                else if (connection.Upgrading)
                {
                    Log("fef3 <- transfer complete: block " + connection.Expected + " missing -> status 05");
                    Notify(connection, Answer(0x08, 0x05, connection.Expected));
                }
                else
                {
                    Log("fef3 <- transfer complete: no upgrade in progress -> status 01");
                    Notify(connection, new byte[] { 0x08, 0x01, 0x00, 0x00, 0x00 });
                }
            }
            else if (command == 0x0A)
            {
                Log("fef3 <- keep alive " + Hex(data));
                Notify(connection, new byte[] { 0x0B, 0x00, 0x00, 0x00, 0x00 });
            }
            else
            {
                Log("fef3 <- " + Hex(data));
            }
        }

        private static void TakeBlock(Connection connection)
        {
            connection.Expected++;
            connection.Blocks++;
            _blocksReceived++;
        }

        /// <summary>
        /// After a complete image the peripheral activates it: it drops the connection, restarts
        /// and advertises again.
        /// </summary>
        private static async Task Restart(Connection connection)
        {
            await Task.Delay(ActivateImageMs).ConfigureAwait(false);
            lock (_gate)
            {
                if (_connection != connection)
                {
                    return;
                }
                _connection = null;
                _restarting = true;
                Log("restarting with the new image");
            }
            Drop(connection, true);

            await Task.Delay(RestartMs).ConfigureAwait(false);
            lock (_gate)
            {
                if (_generation == connection.Generation && _restarting)
                {
                    _restarting = false;
                    Log("restarted, advertising again");
                }
            }
        }

        /// <summary>
        /// Ends a connection that is no longer the peripheral's; a lost one is reported to the app.
        /// </summary>
        private static void Drop(Connection connection, bool lost)
        {
            if (connection == null)
            {
                return;
            }
            var device = connection.Device;
            if (device.Connection == connection)
            {
                device.State = DeviceState.Disconnected;
                device.Connection = null;
                if (lost)
                {
                    device.Adapter.RaiseConnectionLost(device);
                }
            }
        }

        /// <summary>
        /// Sends a notification on fef2 after a short delay, in order, on a background thread.
        /// </summary>
        private static void Notify(Connection connection, byte[] data)
        {
            connection.Notifications = connection.Notifications.ContinueWith(_ =>
            {
                Thread.Sleep(NotifyDelayMs);
                lock (_gate)
                {
                    if (_connection != connection)
                    {
                        return;
                    }
                }
                var fef2 = connection.Characteristic(0xFEF2);
                if (fef2.Notifying)
                {
                    fef2.Notify(data);
                }
            }, TaskScheduler.Default);
        }

        // [type, status, 3-byte little-endian sequence, 0]
        private static byte[] Answer(byte type, byte status, int sequence)
        {
            return new byte[] { type, status, (byte)sequence, (byte)(sequence >> 8), (byte)(sequence >> 16), 0x00 };
        }

        private static int Sequence(byte[] data)
        {
            return data[1] | (data[2] << 8) | (data[3] << 16);
        }

        /// <summary>
        /// SELRINOR_BLE_OTA_STATUS: the status byte (hex) of the answer to an upgrade request; default 00.
        /// </summary>
        private static byte OtaStatusSetting()
        {
            var setting = (Environment.GetEnvironmentVariable("SELRINOR_BLE_OTA_STATUS") ?? "").Trim();
            if (setting.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                setting = setting.Substring(2);
            }
            byte status;
            return byte.TryParse(setting, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out status) ? status : (byte)0x00;
        }

        private static string Hex(byte[] data)
        {
            return string.Join(" ", data.Select(b => b.ToString("X2")));
        }

        private static void Log(string line)
        {
            line = "[device] " + line;
            _received.Add(line);
            Console.WriteLine(line);
        }
    }

    /// <summary>
    /// One connection to the peripheral: its own services and characteristics and OTA state.
    /// </summary>
    internal class Connection
    {
        public Connection(SimulatedDevice device, int generation)
        {
            Device = device;
            Generation = generation;
            Services = new List<SimulatedService>
            {
                new SimulatedService(this, 0xFEF0, 0xFEF1, 0xFEF2, 0xFEF3, 0xFEF4, 0xFEF7, 0xFEF8),
                new SimulatedService(this, 0xFFF0, 0xFFF1)
            };
        }

        public SimulatedDevice Device { get; }
        public int Generation { get; }
        public List<SimulatedService> Services { get; }
        public Task Notifications { get; set; } = Task.CompletedTask;

        public bool Upgrading { get; set; }
        public bool AwaitingResync { get; set; }
        public int Expected { get; set; }
        public int Blocks { get; set; }

        public SimulatedCharacteristic Characteristic(int shortId)
        {
            return Services.SelectMany(s => s.Characteristics).First(c => c.ShortId == shortId);
        }
    }
}
