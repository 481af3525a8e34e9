/*
 * Code-behind for a setup step page that loads its XAML layout and reports a single supported
 * orientation through ISupportOrientation.
 */
using Selrinor.Clients.Core.Helpers;
using Selrinor.Clients.Core.Services;               
using Selrinor.Clients.Core.ViewModels;
using Selrinor.Clients.Core.ViewModels.SELRINOR;
using Selrinor.Clients.Core.ViewModels.Base;
using Xamarin.Forms.Xaml;


namespace Selrinor.Clients.Core.Pages.SELRINOR
{
    public partial class SelrinorSetupStep3Page : ISupportOrientation
    {
        public SelrinorSetupStep3Page()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Portrait only, unlike SelrinorSetupStep3DipsPage, which needs landscape.
        /// </summary>
        public DeviceOrientation[] SupportedOrientation { get; } = { DeviceOrientation.Portrait };
        /// <summary>
        /// Only forwards to the base class; no per-page work runs when it appears, so any setup
        /// must come from elsewhere.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
