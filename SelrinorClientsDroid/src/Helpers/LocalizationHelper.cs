/*
 * Reports the culture the .NET runtime currently uses; SetLocale leaves the culture as it is.
 */
using Android.Content;
using Android.OS;
using Android.Graphics;
using System.Globalization;
using Selrinor.Clients.Core.Helpers;

namespace Selrinor.Clients.Droid.Helpers
{
    public class LocalizationHelper : ILocalize
    {
        public LocalizationHelper()
        {
        }

        public System.Globalization.CultureInfo GetCurrentCultureInfo()
        {
            return System.Globalization.CultureInfo.CurrentCulture;
        }

        public void SetLocale()
        {
        }
    }
}
