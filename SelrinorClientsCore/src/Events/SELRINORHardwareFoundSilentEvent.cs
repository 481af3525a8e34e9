using System;

namespace Selrinor.Clients.Core.Events
{
    /// <summary>
    /// This part adds no data; the found unit is passed as Device by the other constructor.
    /// </summary>
    public delegate void SELRINORHardwareFoundSilentEvent(object sender, SELRINORHardwareFoundSilentEventArgs e);

    public partial class SELRINORHardwareFoundSilentEventArgs : EventArgs
    {
        public SELRINORHardwareFoundSilentEventArgs()
        {

        }
    }
}
