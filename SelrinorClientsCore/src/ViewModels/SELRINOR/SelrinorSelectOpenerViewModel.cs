/*
 * Backs the opener-selection screen. One choice goes straight to main pairing. The other choice,
 * and the help link, each log a hyperlink event and open a web view on a link taken from
 * resources. Back returns to the safety carousel. The view model also supplies a formatted
 * instruction line and preloads one image during initialization.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Selrinor.Clients.Core.Services;
using Selrinor.Clients.Core.Resources;
using Selrinor.Clients.Core.Helpers;
using Selrinor.Clients.Core.ViewModels.Base;
using Selrinor.Clients.Core.Models;
using FFImageLoading;

namespace Selrinor.Clients.Core.ViewModels.SELRINOR
{
    public class SelrinorSelectOpenerViewModel : ViewModelBase
    {
        IAnalyticsManager _analyticsmanager;

		/// <summary>
		/// Each command getter returns a new Command that wraps its private handler.
		/// </summary>
		public ICommand BackArrowTapped
		{
			get { return new Command(BackTappedAsync); }
		}
        
		public ICommand UriViewTapped
		{
			get { return new Command(UriViewAsync); }
		}

		/// <summary>
		/// The two opener choices lead to different places: this one opens the programming web
		/// page, and DipGDOTapped goes to pairing.
		/// </summary>
		public ICommand NonDIPGDOTapped
		{
			get { return new Command(NonGDOTappedAsync); }
		}

		public ICommand DipGDOTapped
		{
			get { return new Command(DipGDOClickedAsync); }
		}

		public SelrinorSelectOpenerViewModel(IAnalyticsManager analyticsmgr) 
		{
			_analyticsmanager = analyticsmgr;
		}

		private async void DipGDOClickedAsync(object obj) 
		{
			await NavigationService.NavigateToAsync<SelrinorMainPairingViewModel>();
		}

		private async void BackTappedAsync(object obj) 
		{
			await NavigationService.NavigateToAsync<SelrinorSafetyCarouselViewModel>();
		}

		/// <summary>
		/// Sets CallingPage but no PreviousCallingPage, unlike the more-FAQs link in
		/// SelrinorFAQViewModel.
		/// </summary>
		private async void NonGDOTappedAsync(object obj) 
		{
			_analyticsmanager.TrackEvent(EventCategory.Hyperlinks, "Program GDO", "");
			var parameters = new PageParameters();
			parameters.Uri = AppResources.hyperlnk_gdo_programming;
			parameters.CallingPage = "SelrinorSelectOpenerPage";
			await NavigationService.NavigateToAsync<UriWebViewModel>(parameters);
		}

		private async void UriViewAsync(object obj) 
		{
			_analyticsmanager.TrackEvent(EventCategory.Hyperlinks, "Help", "");
			var parameters = new PageParameters();
			parameters.Uri = AppResources.hyperlnk_faq;
			parameters.CallingPage = "SelrinorSelectOpenerPage";
			await NavigationService.NavigateToAsync<UriWebViewModel>(parameters);
		}

		/// <summary>
		/// A new FormattedString is built on every read. The middle span uses a separate font
		/// family so that phrase stands out.
		/// </summary>
		public FormattedString YouWillNeedMobile
		{
			get 
			{
				return new FormattedString
				{
					Spans =
					{
						new Span() { Text = "You will need your "},
						new Span() { Text = "MOBILE DEVICE", FontFamily = "OpenSansExtraBold"},
						new Span() { Text = " to continue through this stage"},
					}
				};      
			}
		}
		
		/// <summary>
		/// IsBusy stays true while the image preloads.
		/// </summary>
		public override async Task InitializeAsync(object navigationData)
        {
			IsBusy = true;
			await ImageService.Instance.LoadCompiledResource("newpairimage").PreloadAsync();
            IsBusy = false;
        }

        public override async Task DeInitializeAsync()
        {
        }
    }
}
