/*
 * Code-behind whose constructor only loads the page's XAML layout.
 */
using Xamarin.Forms.Xaml;

namespace Selrinor.Clients.Core.Pages
{
    public partial class UriWebViewPage
    {
        public UriWebViewPage()
        {
            InitializeComponent();
        }
    }
}
