using System;

namespace Selrinor.Clients.Core.Events
{
    /// <summary>
    /// The args carry no data, so handlers cannot tell the new status.
    /// </summary>
    public delegate void BLEScannerStatusChangeEvent(object sender, BLEScannerStatusChangeEventArgs e);

    public partial class BLEScannerStatusChangeEventArgs : EventArgs
    {
        public BLEScannerStatusChangeEventArgs()
        {

        }
    }
}
