/*
 * Code-behind for a setup step page that loads its XAML layout and reports portrait as its only
 * supported orientation through ISupportOrientation.
 */
using Selrinor.Clients.Core.Helpers;
using Selrinor.Clients.Core.Services;
using Selrinor.Clients.Core.ViewModels;
using Selrinor.Clients.Core.ViewModels.SELRINOR;
using Selrinor.Clients.Core.ViewModels.Base;
using Xamarin.Forms.Xaml;


namespace Selrinor.Clients.Core.Pages.SELRINOR
{
    public partial class SelrinorSetupStep2Page : ISupportOrientation
    {
        public SelrinorSetupStep2Page()
        {
            InitializeComponent();
        }
        public DeviceOrientation[] SupportedOrientation { get; } = { DeviceOrientation.Portrait };
        /// <summary>
        /// Only forwards to the base class, so nothing page-specific runs on appearing.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
