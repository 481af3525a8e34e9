/*
 * Backs the welcome screen. Agreeing moves on to the safety carousel. The link logs a hyperlink
 * event and opens the license agreement in the web view. Four of the five images preloaded during
 * initialization are the pictures that the safety carousel pages use.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using FFImageLoading;
using Selrinor.Clients.Core.ViewModels.Base;
using Selrinor.Clients.Core.Models;
using Selrinor.Clients.Core.Resources;
using Selrinor.Clients.Core.Helpers;

namespace Selrinor.Clients.Core.ViewModels.SELRINOR
{
    public class SelrinorWelcomeViewModel : ViewModelBase
    {
        private readonly IAnalyticsManager _analyticsmanager;

		public SelrinorWelcomeViewModel(IAnalyticsManager analyticsmgr)
		{
			_analyticsmanager = analyticsmgr;
		}

		public ICommand AgreeCommand
        {
			get { return new Command(AgreeAdvAsync); }
		}

		public ICommand UriViewTapped
		{
			get { return new Command(UriViewAsync); }
		}

		/// <summary>
		/// Navigates without logging an analytics event, unlike the link handler below.
		/// </summary>
		private async void AgreeAdvAsync(object obj)  
		{
			await NavigationService.NavigateToAsync<SelrinorSafetyCarouselViewModel>();
		}

		/// <summary>
		/// Passes this page's name as CallingPage with the license link.
		/// </summary>
		private async void UriViewAsync(object obj) 
		{
			_analyticsmanager.TrackEvent(EventCategory.Hyperlinks, "AgreeTerms", "");
			var parameters = new PageParameters();
			parameters.Uri = AppResources.hyperlnk_license_agreement;
			parameters.CallingPage = "SelrinorWelcomePage";
			await NavigationService.NavigateToAsync<UriWebViewModel>(parameters);
		}

        /// <summary>
        /// The preloads are awaited one after another, so IsBusy remains true until all five
        /// finish.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
			IsBusy = true;
			await ImageService.Instance.LoadCompiledResource("xnewbluetooth").PreloadAsync();
            await ImageService.Instance.LoadCompiledResource("xnewladder").PreloadAsync();
			await ImageService.Instance.LoadCompiledResource("garageclosing").PreloadAsync();
			await ImageService.Instance.LoadCompiledResource("xnewphoteye").PreloadAsync();
			await ImageService.Instance.LoadCompiledResource("pressarqbutton").PreloadAsync();
			IsBusy = false;

        }

        public override async Task DeInitializeAsync()
        {
        }
    }
}
