/*
 * Handler delegate and event-args type for signalling a failed AWS download.
 */
using System;

namespace Selrinor.Clients.Core.Events
{
    public delegate void AWSDownloadFailedEvent(object sender, AWSDownloadFailedEventArgs e);

    public partial class AWSDownloadFailedEventArgs : EventArgs
    {
    }
}
