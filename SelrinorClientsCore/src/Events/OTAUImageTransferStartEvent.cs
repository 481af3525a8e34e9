/*
 * Handler delegate and event-args type raised when an OTAU image transfer starts.
 */
using System;

namespace Selrinor.Clients.Core.Events
{
    public delegate void OTAUImageTransferStartEvent(object sender, OTAUImageTransferStartEventArgs e);

    public partial class OTAUImageTransferStartEventArgs : EventArgs
    {
    }
}
