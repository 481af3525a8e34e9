/*
 * Handler delegate and event-args type raised when writing a DIP configuration completes.
 */
using System;

namespace Selrinor.Clients.Core.Events
{
    public delegate void BLEWriteDIPCompleteEvent(object sender, BLEWriteDIPCompleteEventArgs e);

    public partial class BLEWriteDIPCompleteEventArgs : EventArgs
    {
    }
}
