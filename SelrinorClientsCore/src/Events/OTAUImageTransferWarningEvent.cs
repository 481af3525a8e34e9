/*
 * Handler delegate and event-args type for a warning during an OTAU image transfer.
 */
using System;

namespace Selrinor.Clients.Core.Events
{
    public delegate void OTAUImageTransferWarningEvent(object sender, OTAUImageTransferWarningEventArgs e);

    public partial class OTAUImageTransferWarningEventArgs : EventArgs
    {
    }
}
