/*
 * Handler delegate and event-args type for an error during an OTAU image transfer.
 */
using System;

namespace Selrinor.Clients.Core.Events
{
    public delegate void OTAUImageTransferErrorEvent(object sender, OTAUImageTransferErrorEventArgs e);

    public partial class OTAUImageTransferErrorEventArgs : EventArgs
    {
    }
}
