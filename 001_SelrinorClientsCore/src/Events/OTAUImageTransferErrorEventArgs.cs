using System;
namespace Selrinor.Clients.Core.Events
{
    /// <summary>
    /// It carries no error detail; the event type alone signals it.
    /// </summary>
    public class OTAUImageTransferErrorEventArgs : EventArgs
    {
        public OTAUImageTransferErrorEventArgs()
        {
        }
    }
}
