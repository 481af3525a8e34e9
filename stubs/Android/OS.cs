// Stands in for Android.OS: the saved-state bundle and the build fingerprint, which the
// SELRINOR_FINGERPRINT setting overrides (e.g. with an emulator's).
using System;

namespace Android.OS
{
    public class Bundle
    {
    }

    public static class Build
    {
        public static string Fingerprint
        {
            get
            {
                var fingerprint = Environment.GetEnvironmentVariable("SELRINOR_FINGERPRINT");
                return string.IsNullOrEmpty(fingerprint) ? "selrinor/phone/device:8.0/release-keys" : fingerprint;
            }
        }
    }
}
