// Stands in for Android.Bluetooth: the phone's adapter, off when SELRINOR_BLUETOOTH is "off".
using System;

namespace Android.Bluetooth
{
    public class BluetoothAdapter
    {
        public static BluetoothAdapter DefaultAdapter
        {
            get { return new BluetoothAdapter(); }
        }

        public bool IsEnabled
        {
            get { return Environment.GetEnvironmentVariable("SELRINOR_BLUETOOTH") != "off"; }
        }

        /// <summary>
        /// Switches the setting on, so the BLE stand-in sees Bluetooth on as well.
        /// </summary>
        public bool Enable()
        {
            Console.WriteLine("[bluetooth] on");
            Environment.SetEnvironmentVariable("SELRINOR_BLUETOOTH", null);
            return true;
        }
    }
}
