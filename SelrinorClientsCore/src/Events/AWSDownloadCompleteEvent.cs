/*
 * Handler delegate and event-args type for signalling a completed AWS download.
 */
using System;

namespace Selrinor.Clients.Core.Events
{
    public delegate void AWSDownloadCompleteEvent(object sender, AWSDownloadCompleteEventArgs e);

    public partial class AWSDownloadCompleteEventArgs : EventArgs
    {
    }
}
