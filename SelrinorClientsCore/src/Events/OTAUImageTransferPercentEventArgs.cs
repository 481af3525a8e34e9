/*
 * Event arguments whose only data is a settable integer Percentage, which nothing here bounds.
 */
using System;
namespace Selrinor.Clients.Core.Events
{
    public partial class OTAUImageTransferPercentEventArgs : EventArgs
    {
        public OTAUImageTransferPercentEventArgs()
        {
        }
        public int Percentage { get; set; }
    }
}
