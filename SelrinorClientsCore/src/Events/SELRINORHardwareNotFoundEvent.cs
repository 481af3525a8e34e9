using System;

namespace Selrinor.Clients.Core.Events
{
    /// <summary>
    /// This part adds no data; IsFirstScan is set by the other constructor.
    /// </summary>
    public delegate void SELRINORHardwareNotFoundEvent(object sender, SELRINORHardwareNotFoundEventArgs e);

    public partial class SELRINORHardwareNotFoundEventArgs : EventArgs
    {
        public SELRINORHardwareNotFoundEventArgs()
        {

        }
    }
}
