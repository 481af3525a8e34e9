namespace Selrinor.Clients.Core.Enums
{
    /// <summary>
    /// The scanner states BLEScanService raises in BLEScannerStatusChangeEventArgs.ScannerSetting.
    /// </summary>
    public static class BLEScannerStatus
    {
        public const int Scanning = 0;
        public const int ScanCompleted = 1;
    }
}
