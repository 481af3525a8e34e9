using System;

namespace Selrinor.Clients.Core.Events
{
    /// <summary>
    /// This part adds no data; the new status is ScannerSetting, set by the other constructor.
    /// </summary>
    public delegate void BLEScannerStatusChangeEvent(object sender, BLEScannerStatusChangeEventArgs e);

    public partial class BLEScannerStatusChangeEventArgs : EventArgs
    {
        public BLEScannerStatusChangeEventArgs()
        {

        }
    }
}
