/*
 * Backs the success screen. Both "another" buttons log a ProgramAnother event and return to main
 * pairing. The link logs a hyperlink event and opens the additional-products page in the web view.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Selrinor.Clients.Core.ViewModels.Base;
using Selrinor.Clients.Core.Models;
using Selrinor.Clients.Core.Helpers;
using Selrinor.Clients.Core.Resources;

namespace Selrinor.Clients.Core.ViewModels.SELRINOR
{
    public class SelrinorSuccessViewModel : ViewModelBase
    {
        private readonly IAnalyticsManager _analyticsmanager;

        /// <summary>
        /// Each getter returns a new Command for its handler.
        /// </summary>
        public ICommand AnotherButtonTapped
        {
			get { return new Command(AnotherButtonClickedAsync); }
        }

        public ICommand AnotherRemoteTapped
        {
			get { return new Command(AnotherRemoteClickedAsync); }
        }

        public ICommand UriViewTapped
        {
			get { return new Command(UriViewAsync); }
        }

        public SelrinorSuccessViewModel(IAnalyticsManager analyticsmgr)
        {
            _analyticsmanager = analyticsmgr;
        }

		/// <summary>
		/// The two handlers differ only in the event label, Button versus Remote. Both navigate to
		/// the same pairing screen.
		/// </summary>
		private async void AnotherButtonClickedAsync(object obj) 
		{
			_analyticsmanager.TrackEvent(EventCategory.Application, "ProgramAnother", "Button");
			await NavigationService.NavigateToAsync<SelrinorMainPairingViewModel>();
		}

        private async void AnotherRemoteClickedAsync(object obj) 
        {
			_analyticsmanager.TrackEvent(EventCategory.Application, "ProgramAnother", "Remote");
			await NavigationService.NavigateToAsync<SelrinorMainPairingViewModel>();
        }

        /// <summary>
        /// Passes this page's name as CallingPage along with the link.
        /// </summary>
        private async void UriViewAsync(object obj) 
        {
			_analyticsmanager.TrackEvent(EventCategory.Hyperlinks, "AdditionalProducts", "");
			var parameters = new PageParameters();
			parameters.Uri = AppResources.hyperlnk_additional_selrinor_products;
			parameters.CallingPage = "SelrinorSuccessPage";
			await NavigationService.NavigateToAsync<UriWebViewModel>(parameters);
        }

        /// <summary>
        /// Sets IsBusy and clears it again with no work in between. With no awaits, the task
        /// completes synchronously.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            IsBusy = true;

            IsBusy = false;
        }

        public override async Task DeInitializeAsync()
        {

        }
    }
}
