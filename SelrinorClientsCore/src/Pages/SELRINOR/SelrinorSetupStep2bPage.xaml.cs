/*
 * Code-behind for a setup step page that loads its XAML layout and declares portrait as its single
 * supported orientation.
 */
using Selrinor.Clients.Core.Helpers;
using Selrinor.Clients.Core.ViewModels;
using Selrinor.Clients.Core.ViewModels.SELRINOR;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Selrinor.Clients.Core.Pages.SELRINOR
{
    public partial class SelrinorSetupStep2bPage : ISupportOrientation
    {
        public SelrinorSetupStep2bPage()
        {
            InitializeComponent();
        }

        public DeviceOrientation[] SupportedOrientation { get; } = { DeviceOrientation.Portrait };
        /// <summary>
        /// Only forwards to the base class, so nothing page-specific runs here.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
