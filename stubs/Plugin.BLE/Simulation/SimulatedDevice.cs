// Stands in for Plugin.BLE's device, service and characteristic objects of the simulated peripheral.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Extensions;

namespace Plugin.BLE.Simulation
{
    /// <summary>
    /// One discovery of the peripheral, with the name and firmware bytes it advertised.
    /// </summary>
    internal class SimulatedDevice : IDevice
    {
        public SimulatedDevice(SimulatedAdapter adapter, string name, byte[] firmware)
        {
            Adapter = adapter;
            Name = name;
            Firmware = firmware;
            Id = IdFromName(name);
        }

        public SimulatedAdapter Adapter { get; }
        public byte[] Firmware { get; }
        public Guid Id { get; }
        public string Name { get; }
        public DeviceState State { get; set; }

        /// <summary>
        /// The open connection, set by the peripheral; each connection has its own services.
        /// </summary>
        public Connection Connection { get; set; }

        public async Task<IList<IService>> GetServicesAsync()
        {
            var connection = Connection;
            if (connection == null || State != DeviceState.Connected)
            {
                throw new InvalidOperationException(Name + " is not connected");
            }
            await Task.Delay(20).ConfigureAwait(false);
            return connection.Services.Cast<IService>().ToList();
        }

        // The same name gives the same id, like a fixed hardware address.
        private static Guid IdFromName(string name)
        {
            ulong hash = 14695981039346656037;
            foreach (var c in name)
            {
                hash = (hash ^ c) * 1099511628211;
            }
            return Guid.Parse("00000000-0000-0000-0000-" + (hash & 0xFFFFFFFFFFFF).ToString("x12"));
        }
    }

    internal class SimulatedService : IService
    {
        private readonly List<ICharacteristic> _characteristics = new List<ICharacteristic>();

        public SimulatedService(Connection connection, int id, params int[] characteristicIds)
        {
            Id = id.UuidFromPartial();
            foreach (var characteristicId in characteristicIds)
            {
                _characteristics.Add(new SimulatedCharacteristic(connection, this, characteristicId));
            }
        }

        public Guid Id { get; }

        public IEnumerable<SimulatedCharacteristic> Characteristics => _characteristics.Cast<SimulatedCharacteristic>();

        public async Task<IList<ICharacteristic>> GetCharacteristicsAsync()
        {
            await Task.Delay(10).ConfigureAwait(false);
            return _characteristics.ToList();
        }
    }

    internal class SimulatedCharacteristic : ICharacteristic
    {
        // How long a write with response or a read takes to come back.
        private const int RoundTripMs = 15;

        private readonly Connection _connection;

        public SimulatedCharacteristic(Connection connection, IService service, int id)
        {
            _connection = connection;
            Service = service;
            ShortId = id;
            Id = id.UuidFromPartial();
        }

        public int ShortId { get; }
        public Guid Id { get; }
        public IService Service { get; }
        public byte[] Value { get; private set; } = new byte[0];
        public CharacteristicWriteType WriteType { get; set; }
        public bool Notifying { get; private set; }

        public event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

        public async Task StartUpdatesAsync()
        {
            SimulatedPeripheral.CheckOpen(_connection);
            await Task.Delay(RoundTripMs).ConfigureAwait(false);
            Notifying = true;
        }

        public async Task<byte[]> ReadAsync()
        {
            var value = SimulatedPeripheral.Read(_connection, this);
            await Task.Delay(RoundTripMs).ConfigureAwait(false);
            Value = value;
            return value;
        }

        /// <summary>
        /// The peripheral takes the value at once; a write with response also waits for the answer.
        /// </summary>
        public async Task<bool> WriteAsync(byte[] data)
        {
            SimulatedPeripheral.Receive(_connection, this, data);
            if (WriteType == CharacteristicWriteType.WithResponse)
            {
                await Task.Delay(RoundTripMs).ConfigureAwait(false);
            }
            return true;
        }

        /// <summary>
        /// A notification from the peripheral, called on a background thread.
        /// </summary>
        public void Notify(byte[] data)
        {
            Value = data;
            ValueUpdated?.Invoke(this, new CharacteristicUpdatedEventArgs(this));
        }
    }
}
