/*
 * Handler delegate and event-args type raised when an OTAU image transfer completes.
 */
using System;

namespace Selrinor.Clients.Core.Events
{
    public delegate void OTAUImageTransferCompleteEvent(object sender, OTAUImageTransferCompleteEventArgs e);

    public partial class OTAUImageTransferCompleteEventArgs : EventArgs
    {
    }
}
