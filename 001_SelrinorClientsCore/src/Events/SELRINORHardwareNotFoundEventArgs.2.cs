using System;

namespace Selrinor.Clients.Core.Events
{
    /// <summary>
    /// The args carry no data, so handlers learn only that nothing matched.
    /// </summary>
    public delegate void SELRINORHardwareNotFoundEvent(object sender, SELRINORHardwareNotFoundEventArgs e);

    public partial class SELRINORHardwareNotFoundEventArgs : EventArgs
    {
        public SELRINORHardwareNotFoundEventArgs()
        {

        }
    }
}
