// Stands in for Plugin.BLE's abstractions: the interfaces, enums, event args and exception the core uses.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE.Abstractions
{
    /// <summary>
    /// Plugin.BLE also has a Limited state, which this stub lacks.
    /// </summary>
    public enum DeviceState
    {
        Disconnected,
        Connecting,
        Connected
    }

    /// <summary>
    /// Plugin.BLE's enum starts with Default, which this stub lacks, so a WriteType that was never
    /// set is WithResponse here.
    /// </summary>
    public enum CharacteristicWriteType
    {
        WithResponse,
        WithoutResponse
    }
}

namespace Plugin.BLE.Abstractions.Contracts
{
    /// <summary>
    /// Plugin.BLE also offers Passive, LowPower and Balanced; only LowLatency exists here.
    /// </summary>
    public enum ScanMode
    {
        LowLatency
    }

    public interface IBluetoothLE
    {
        bool IsOn { get; }
        IAdapter Adapter { get; }
    }

    public interface IAdapter
    {
        ScanMode ScanMode { get; set; }

        /// <summary>
        /// Scan length in milliseconds.
        /// </summary>
        int ScanTimeout { get; set; }

        event EventHandler<DeviceEventArgs> DeviceDiscovered;
        event EventHandler ScanTimeoutElapsed;
        event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;

        Task StartScanningForDevicesAsync();
        Task StopScanningForDevicesAsync();
        Task ConnectToDeviceAsync(IDevice device);
    }

    public interface IDevice
    {
        Guid Id { get; }
        string Name { get; }
        DeviceState State { get; }

        Task<IList<IService>> GetServicesAsync();
    }

    public interface IService
    {
        Guid Id { get; }

        Task<IList<ICharacteristic>> GetCharacteristicsAsync();
    }

    public interface ICharacteristic
    {
        Guid Id { get; }
        IService Service { get; }
        byte[] Value { get; }
        CharacteristicWriteType WriteType { get; set; }

        event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

        Task StartUpdatesAsync();
        Task<byte[]> ReadAsync();
        Task<bool> WriteAsync(byte[] data);
    }
}

namespace Plugin.BLE.Abstractions.EventArgs
{
    using Plugin.BLE.Abstractions.Contracts;

    public class DeviceEventArgs : System.EventArgs
    {
        public DeviceEventArgs(IDevice device)
        {
            Device = device;
        }

        public IDevice Device { get; }
    }

    public class DeviceErrorEventArgs : DeviceEventArgs
    {
        public DeviceErrorEventArgs(IDevice device) : base(device)
        {
        }
    }

    public class CharacteristicUpdatedEventArgs : System.EventArgs
    {
        public CharacteristicUpdatedEventArgs(ICharacteristic characteristic)
        {
            Characteristic = characteristic;
        }

        public ICharacteristic Characteristic { get; }
    }
}

namespace Plugin.BLE.Abstractions.Exceptions
{
    public class DeviceConnectionException : Exception
    {
        public DeviceConnectionException(string message) : base(message)
        {
        }
    }
}

namespace Plugin.BLE.Abstractions.Extensions
{
    public static class GuidExtension
    {
        /// <summary>
        /// The full Bluetooth base UUID of a 16-bit id: 0xFEF2 gives 0000fef2-0000-1000-8000-00805f9b34fb.
        /// </summary>
        public static Guid UuidFromPartial(this int partial)
        {
            return Guid.Parse(((ushort)partial).ToString("x4").PadLeft(8, '0') + "-0000-1000-8000-00805f9b34fb");
        }
    }
}
