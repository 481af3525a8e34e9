/*
 * Event arguments that carry one integer scanner setting. It is fixed by the constructor and
 * read-only to handlers.
 */
using System;

namespace Selrinor.Clients.Core.Events
{
    public partial class BLEScannerStatusChangeEventArgs : EventArgs
    {
        public BLEScannerStatusChangeEventArgs(int scanSetting)
        {
            ScannerSetting = scanSetting;
        }

        public int ScannerSetting { get; private set; }
    }
}
