// Stands in for Plugin.BLE's CrossBluetoothLE: the phone's Bluetooth, with one simulated peripheral in range.
using System;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Simulation;

namespace Plugin.BLE
{
    public static class CrossBluetoothLE
    {
        private static readonly IBluetoothLE _current = new SimulatedBluetoothLE();

        public static IBluetoothLE Current => _current;
    }

    internal class SimulatedBluetoothLE : IBluetoothLE
    {
        private readonly SimulatedAdapter _adapter = new SimulatedAdapter();

        /// <summary>
        /// Off when the setting SELRINOR_BLUETOOTH is "off", read at each call.
        /// </summary>
        public bool IsOn => !string.Equals(Environment.GetEnvironmentVariable("SELRINOR_BLUETOOTH"), "off", StringComparison.OrdinalIgnoreCase);

        public IAdapter Adapter => _adapter;
    }
}
