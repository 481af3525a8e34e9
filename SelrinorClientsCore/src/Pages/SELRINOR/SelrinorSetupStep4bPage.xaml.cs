/*
 * Code-behind for setup step 4b. It loads the XAML layout and, through ISupportOrientation, limits
 * the page to portrait.
 */
using Selrinor.Clients.Core.Helpers;
using Selrinor.Clients.Core.ViewModels.SELRINOR;
using Xamarin.Forms;

namespace Selrinor.Clients.Core.Pages.SELRINOR
{
    public partial class SelrinorSetupStep4bPage : ContentPage, ISupportOrientation
    {
        public SelrinorSetupStep4bPage()
        {
            InitializeComponent();
        }

        public DeviceOrientation[] SupportedOrientation
        {
            get
            {
                return new[]
                {
                    DeviceOrientation.Portrait,
                };
            }
        }

        /// <summary>
        /// Only forwards to ContentPage.OnAppearing; the override adds no behavior of its own.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
