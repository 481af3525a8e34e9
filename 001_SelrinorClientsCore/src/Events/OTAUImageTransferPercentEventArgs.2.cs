using System;

namespace Selrinor.Clients.Core.Events
{
    /// <summary>
    /// The args carry no data, so handlers receive no percentage value here.
    /// </summary>
    public delegate void OTAUImageTransferPercentEvent(object sender, OTAUImageTransferPercentEventArgs e);

    public partial class OTAUImageTransferPercentEventArgs : EventArgs
    {
    }
}
