using System;

namespace Selrinor.Clients.Core.Events
{
    /// <summary>
    /// The args carry no data, so the found unit is not passed along.
    /// </summary>
    public delegate void SELRINORHardwareFoundEvent(object sender, SELRINORHardwareFoundEventArgs e);

    public partial class SELRINORHardwareFoundEventArgs : EventArgs
    {
        public SELRINORHardwareFoundEventArgs()
        {

        }
    }
}
