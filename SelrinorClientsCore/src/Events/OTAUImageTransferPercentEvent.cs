using System;

namespace Selrinor.Clients.Core.Events
{
    /// <summary>
    /// This part adds no data; the percentage is the Percentage property of the other part.
    /// </summary>
    public delegate void OTAUImageTransferPercentEvent(object sender, OTAUImageTransferPercentEventArgs e);

    public partial class OTAUImageTransferPercentEventArgs : EventArgs
    {
    }
}
