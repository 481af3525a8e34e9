/*
 * Handler delegate and event-args type raised when verifying an OTAU image completes.
 */
using System;

namespace Selrinor.Clients.Core.Events
{
    public delegate void OTAUImageVerifyCompleteEvent(object sender, OTAUImageVerifyCompleteEventArgs e);

    public partial class OTAUImageVerifyCompleteEventArgs : EventArgs
    {
    }
}
