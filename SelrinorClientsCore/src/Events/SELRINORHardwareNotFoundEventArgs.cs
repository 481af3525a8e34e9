/*
 * Event arguments that carry one flag, IsFirstScan. It is set from the constructor argument and
 * read-only afterwards.
 */
using System;

namespace Selrinor.Clients.Core.Events
{
    public partial class SELRINORHardwareNotFoundEventArgs : EventArgs
    {
        public SELRINORHardwareNotFoundEventArgs(bool isfirstScan)
        {
            IsFirstScan = isfirstScan;
        }

        public bool IsFirstScan { get; private set; }
    }
}
