/*
 * Code-behind for the FAQ page; it only loads the XAML layout.
 */
using Xamarin.Forms;

namespace Selrinor.Clients.Core.Pages.SELRINOR
{
    public partial class SelrinorFAQPage : ContentPage
    {
        public SelrinorFAQPage()
        {
            InitializeComponent();
        }
    }
}
