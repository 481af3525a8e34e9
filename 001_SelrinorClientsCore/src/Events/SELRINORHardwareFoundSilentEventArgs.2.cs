using System;

namespace Selrinor.Clients.Core.Events
{
    /// <summary>
    /// The args carry no data, so the found unit is not passed along.
    /// </summary>
    public delegate void SELRINORHardwareFoundSilentEvent(object sender, SELRINORHardwareFoundSilentEventArgs e);

    public partial class SELRINORHardwareFoundSilentEventArgs : EventArgs
    {
        public SELRINORHardwareFoundSilentEventArgs()
        {

        }
    }
}
