/*
 * Backs the yes/no question that follows a programming attempt. Yes logs a success event and opens
 * the success screen. No opens a platform confirm dialog with two callbacks. One logs a failure
 * and returns to main pairing. The other logs a failure and opens the FAQ, passing the welcome
 * page as the origin.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using FFImageLoading;
using Selrinor.Clients.Core.ViewModels.Base;
using Selrinor.Clients.Core.Resources;
using Selrinor.Clients.Core.Services;
using Selrinor.Clients.Core.Helpers;

namespace Selrinor.Clients.Core.ViewModels.SELRINOR
{
    public class SelrinorSetupStep5ViewModel : ViewModelBase
    {
        private readonly IAnalyticsManager _analyticsmanager;

		public ICommand YesTapped
        {
			get { return new Command(YesClickedAsync); }
        }

        public ICommand NoTapped
        {
            get { return new Command(NoClickedAsync); }
        }
			
        public SelrinorSetupStep5ViewModel(IAnalyticsManager analyticsmgr)
        {
            _analyticsmanager = analyticsmgr;
        }

        private async void YesClickedAsync(object obj)
        {
            _analyticsmanager.TrackEvent(EventCategory.DIP, "ProgramSuccess", "");
            await NavigationService.NavigateToAsync<SelrinorSuccessViewModel>();
        }

        /// <summary>
        /// A dialog callback that records the failure with the TryAgain label before returning to
        /// pairing.
        /// </summary>
        private async void BackToMainPairingScreen()
        {
			_analyticsmanager.TrackEvent(EventCategory.DIP, "ProgramFail", "TryAgain");
			await NavigationService.NavigateToAsync<SelrinorMainPairingViewModel>();
        }

        private async void GotoFAQPage() 
        {
			_analyticsmanager.TrackEvent(EventCategory.DIP, "ProgramFail", "ToFAQ");
			// The welcome page's full type name is the navigation data. It matches a case in
			// SelrinorFAQViewModel.BackArrowAsync, so the FAQ back arrow leads to
			// SelrinorWelcomeViewModel.
			await NavigationService.NavigateToAsync<SelrinorFAQViewModel>("Selrinor.Clients.Core.Pages.SELRINOR.SelrinorWelcomePage");
        }

        private async void NoClickedAsync(object obj)
        {
            // The two callbacks are passed in the same order as the yes and no texts: the first
            // retries pairing, the second opens the FAQ.
            DependencyService.Get<IPlatformSpecificInterface>().ShowConfirmDialog(AppResources.dialog_fail_title, AppResources.dialog_fail_message, AppResources.yes_text, AppResources.no_text, BackToMainPairingScreen, GotoFAQPage);
        }

        public override async Task InitializeAsync(object navigationData)
        {
            IsBusy = true;
			await ImageService.Instance.LoadCompiledResource("arqhero").PreloadAsync();
            IsBusy = false;
        }

        public override async Task DeInitializeAsync()
        {
        }

		/// <summary>
		/// Lowercased forms of the shared yes/no resources. ToLower uses the current culture.
		/// </summary>
		public string YesText
		{
			get {return AppResources.yes_text.ToLower(); }
		}

		public string NoText
		{
            get { return AppResources.no_text.ToLower(); }
		}

    }
}
