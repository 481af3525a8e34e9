/*
 * Code-behind for the opener selection page. It loads its XAML and, through ISupportOrientation,
 * reports portrait as its only supported orientation.
 */
using Selrinor.Clients.Core.Helpers;

using Xamarin.Forms;

namespace Selrinor.Clients.Core.Pages.SELRINOR
{
    public partial class SelrinorSelectOpenerPage : ContentPage, ISupportOrientation
    {
        public SelrinorSelectOpenerPage()
        {
            InitializeComponent();
        }
  
        public DeviceOrientation[] SupportedOrientation
        {
            get
            {
                // A new array is built on each read, so no caller shares or alters another's copy.
                return new[]
                {
                    DeviceOrientation.Portrait,
                };
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
