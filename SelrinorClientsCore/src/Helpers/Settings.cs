// Helpers/Settings.cs
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Selrinor.Clients.Core.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Read on every access, so each getter and setter below uses whatever store
        /// CrossSettings.Current supplies at that moment rather than a cached instance.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        #region Setting Constants

        /// <summary>
        /// Each Key constant is the name a value is stored under. Renaming one leaves earlier saved
        /// values under the old name, and the getter then returns the default.
        /// </summary>
        private const string hyperlnk_license_agreementKey = "hyprlnk_license_agreement";
        /// <summary>
        /// Defaults are returned only while nothing has been saved under the matching key, and
        /// saving a value replaces them for all later reads.
        /// </summary>
        private static readonly string hyperlnk_license_agreementDefault = "https://support.example/terms.html";

        private const string hyperlnk_greattips_howtosKey = "hyperlnk_greattips_howtos";
        private static readonly string hyperlnk_greattips_howtosDefault = "https://support.example";


        private const string hyperlnk_taphere_forinstrucKey = "hyperlnk_taphere_forinstruc";
        private static readonly string hyperlnk_taphere_forinstrucDefault = "https://support.example/programming/garagedooropener/learn";


        private const string hyperlnk_faqKey = "hyperlnk_faq";
        private static readonly string hyperlnk_faqDefault = "https://support.example/faqs";


        private const string hyperlnk_youcan_alsoprogramlightsKey = "hyperlnk_youcan_alsoprogramlights";
        private static readonly string hyperlnk_youcan_alsoprogramlightsDefault = "https://support.example/programming/lighting";


 

        #endregion


       


        /// <summary>
        /// Each property pairs one key with one default. GetValueOrDefault returns the saved string
        /// when one exists and the default otherwise, and the setter writes through with
        /// AddOrUpdateValue, so after HyperlnkLicenseAgreement = "x" the getter returns "x" instead
        /// of the default.
        /// </summary>
        public static string HyperlnkLicenseAgreement
        {
            get
            {
                return AppSettings.GetValueOrDefault(hyperlnk_license_agreementKey, hyperlnk_license_agreementDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(hyperlnk_license_agreementKey, value);
            }
        }

        public static string HyperlnkGreattipsHowtos
        {
            get
            {
                return AppSettings.GetValueOrDefault(hyperlnk_greattips_howtosKey, hyperlnk_greattips_howtosDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(hyperlnk_greattips_howtosKey, value);
            }
        }

        /// <summary>
        /// Same read-or-default and write-through pattern, bound to hyperlnk_taphere_forinstrucKey.
        /// </summary>
        public static string HyperlnkTaphereForinstruc
        {
            get
            {
                return AppSettings.GetValueOrDefault(hyperlnk_taphere_forinstrucKey, hyperlnk_taphere_forinstrucDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(hyperlnk_taphere_forinstrucKey, value);
            }

        }



        /// <summary>
        /// Same pattern, bound to hyperlnk_faqKey and its default.
        /// </summary>
        public static string HyperlnkFaq
        {
            get
            {
                return AppSettings.GetValueOrDefault(hyperlnk_faqKey, hyperlnk_faqDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(hyperlnk_faqKey, value);
            }
        }



        /// <summary>
        /// Same pattern, bound to hyperlnk_youcan_alsoprogramlightsKey; any string can be stored,
        /// with no check on its form.
        /// </summary>
        public static string HyperlnkYoucanAlsoprogramlights
        {
            get
            {
                return AppSettings.GetValueOrDefault(hyperlnk_youcan_alsoprogramlightsKey, hyperlnk_youcan_alsoprogramlightsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(hyperlnk_youcan_alsoprogramlightsKey, value);
            }
        }



    }
}
