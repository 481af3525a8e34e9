/*
 * Categories passed to IAnalyticsManager.TrackEvent to group tracked user events.
 */
namespace Selrinor.Clients.Core.Helpers
{
    public enum EventCategory
    {
        Application,
        Hyperlinks,
        BLEScan,
        PairHardware,
        Error,
        DIP,
        OTAU,
        Firmware
    }

}
