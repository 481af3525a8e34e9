/*
 * Event arguments with no data; the type alone tells handlers which event fired.
 */
using System;
namespace Selrinor.Clients.Core.Events
{
    public partial class OTAUImageTransferErrorEventArgs : EventArgs
    {
        public OTAUImageTransferErrorEventArgs()
        {
        }
    }
}
