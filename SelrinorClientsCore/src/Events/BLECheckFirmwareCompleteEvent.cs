/*
 * Handler delegate and event-args type raised when a BLE firmware check finishes.
 */
using System;

namespace Selrinor.Clients.Core.Events
{
    public delegate void BLECheckFirmwareCompleteEvent(object sender, BLECheckFirmwareCompleteEventArgs e);

    public partial class BLECheckFirmwareCompleteEventArgs : EventArgs
    {
    }
}
