using System;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace Selrinor.Clients.Core.Events
{
    /// <summary>
    /// It has the same payload as SELRINORHardwareFoundEventArgs, but it is a separate type so
    /// handlers can tell the two apart.
    /// </summary>
    public partial class SELRINORHardwareFoundSilentEventArgs : EventArgs
    {
        public SELRINORHardwareFoundSilentEventArgs(IDevice device)
        {
            Device = device;
        }

        public IDevice Device { get; private set; }
    }
}
