/*
 * Handler delegate and event-args type raised when a BLE firmware check starts.
 */
using System;

namespace Selrinor.Clients.Core.Events
{
    public delegate void BLECheckFirmwareStartEvent(object sender, BLECheckFirmwareStartEventArgs e);

    public partial class BLECheckFirmwareStartEventArgs : EventArgs
    {
    }
}
