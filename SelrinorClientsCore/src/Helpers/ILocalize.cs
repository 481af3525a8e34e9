/*
 * Platform contract for reading the current CultureInfo and applying the app locale.
 */
using System.Globalization;

namespace Selrinor.Clients.Core.Helpers
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale();
    }
}
