/*
 * Event arguments that wrap the Plugin.BLE IDevice passed to the constructor. Handlers can read
 * Device but cannot replace it.
 */
using System;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace Selrinor.Clients.Core.Events
{
    public partial class SELRINORHardwareFoundEventArgs : EventArgs
    {
        public SELRINORHardwareFoundEventArgs(IDevice device)
        {
            Device = device;
        }

        public IDevice Device { get; private set; }
    }
}
