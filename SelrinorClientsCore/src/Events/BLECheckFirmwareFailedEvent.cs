/*
 * Handler delegate and event-args type raised when a BLE firmware check fails.
 */
using System;

namespace Selrinor.Clients.Core.Events
{
    public delegate void BLECheckFirmwareFailedEvent(object sender, BLECheckFirmwareFailedEventArgs e);

    public partial class BLECheckFirmwareFailedEventArgs : EventArgs
    {
    }
}
