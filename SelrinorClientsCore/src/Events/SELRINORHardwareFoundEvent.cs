using System;

namespace Selrinor.Clients.Core.Events
{
    /// <summary>
    /// This part adds no data; the found unit is passed as Device by the other constructor.
    /// </summary>
    public delegate void SELRINORHardwareFoundEvent(object sender, SELRINORHardwareFoundEventArgs e);

    public partial class SELRINORHardwareFoundEventArgs : EventArgs
    {
        public SELRINORHardwareFoundEventArgs()
        {

        }
    }
}
