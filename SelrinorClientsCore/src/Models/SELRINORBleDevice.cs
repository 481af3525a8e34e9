/*
 * Holds a device's Guid id, its name, an RSSI value and an asked-for-name counter.
 */
using System;
using Plugin.BLE.Abstractions.Contracts;

namespace Selrinor.Clients.Core.Models
{
    public class SELRINORBleDevice 
    {
        public SELRINORBleDevice()
        {
        }

        public Guid Id { get; set; }
        public int AskedForNameCount { get; set; }
        public string Name { get; set; }
        public int Rssi { get; set; }

        public override string ToString()
        {
            // Returns null while Name is unset.
            return Name;
        }

        /// <summary>
        /// Empty; the class holds no resources to release.
        /// </summary>
        public void Dispose()
        {
        }

    }
}
