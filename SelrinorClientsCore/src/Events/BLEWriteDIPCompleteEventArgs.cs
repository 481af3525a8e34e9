/*
 * Event arguments with no data; the type alone identifies the event.
 */
using System;
namespace Selrinor.Clients.Core.Events
{
    public partial class BLEWriteDIPCompleteEventArgs : EventArgs
    {
        public BLEWriteDIPCompleteEventArgs()
        {
        }
    }
}
