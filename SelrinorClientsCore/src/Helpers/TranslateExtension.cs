/*
 * A XAML markup extension that turns the resource key in Text into the localized string for the
 * device's current culture, read from the embedded AppResources resources. A missing entry yields
 * the key itself, and a null Text yields an empty string.
 */
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;

namespace Selrinor.Clients.Core.Helpers
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        private readonly System.Globalization.CultureInfo ci;
        private const string ResourceId = "Selrinor.Clients.Core.Resources.AppResources";

        public TranslateExtension()
        {
            // The culture is read once, when the extension is created, and not on each
            // ProvideValue call.
            ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
        }

        public string Text { get; set; }

        private static readonly Lazy<ResourceManager> ResMgr =
            new Lazy<ResourceManager>(() => new ResourceManager
            (ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return "";

            var translation = ResMgr.Value.GetString(Text, ci);
            if (translation == null)
                translation = Text;
            return translation;
        }
    }
}
