/*
 * Handler delegate and event-args type raised when an AWS download starts.
 */
using System;

namespace Selrinor.Clients.Core.Events
{
    public delegate void AWSDownloadStartEvent(object sender, AWSDownloadStartEventArgs e);

    public partial class AWSDownloadStartEventArgs : EventArgs
    {
    }
}
