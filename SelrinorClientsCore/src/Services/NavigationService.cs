/*
 * Navigates between screens by view model type: each view model type maps to one page type, and a
 * new page is created, bound to a view model from the locator and set as the application's
 * MainPage, replacing the previous page rather than pushing onto a stack. The outgoing page's view
 * model is deinitialized before the swap and the incoming one is initialized with the navigation
 * parameter afterwards. Every NavigateToAsync overload funnels into InternalNavigateToAsync, and a
 * view model type absent from the mapping table fails with KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selrinor.Clients.Core.Helpers;
using Selrinor.Clients.Core.Pages;
using Selrinor.Clients.Core.Pages.SELRINOR;
using Selrinor.Clients.Core.ViewModels;
using Selrinor.Clients.Core.ViewModels.SELRINOR;
using Selrinor.Clients.Core.ViewModels.Base;
using Xamarin.Forms;


namespace Selrinor.Clients.Core.Services
{
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// View model type to page type; filled once in the constructor, where Dictionary.Add would
        /// throw if a view model type were listed twice.
        /// </summary>
        protected readonly Dictionary<Type, Type> _mappings;

        protected Application CurrentApplication
        {
            get { return Application.Current; }
        }

        public NavigationService()
        {
            _mappings = new Dictionary<Type, Type>();

            CreatePageViewModelMappings();
			CreateMessengerSubscriptions();
        }

        public Task InitializeAsync()
        {
            // The first screen shown is the home page, with no parameter.
            return NavigateToAsync<SelrinorRemoteHomeViewModel>();
        }

        public Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase
        {
            return InternalNavigateToAsync(typeof(TViewModel), null);
        }

        public Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase
        {
            return InternalNavigateToAsync(typeof(TViewModel), parameter);
        }

        public Task NavigateToAsync(Type viewModelType)
        {
            return InternalNavigateToAsync(viewModelType, null);
        }

        public Task NavigateToAsync(Type viewModelType, object parameter)
        {
            return InternalNavigateToAsync(viewModelType, parameter);
        }

        public async Task NavigateBackAsync()
        {
            var mainPage = CurrentApplication.MainPage as NavigationPage;
            // Only modal pages are popped, without animation; with an empty modal stack this does
            // nothing.
            if (mainPage.Navigation.ModalStack.Count > 0)
            {
                await mainPage.Navigation.PopModalAsync(false);
            }
        }
        
        /// <summary>
        /// Completes at once and does nothing here; being virtual, subclasses may override it.
        /// </summary>
        public virtual Task RemoveLastFromBackStackAsync()
        {
            return Task.FromResult(true);
        }

        protected virtual async Task InternalNavigateToAsync(Type viewModelType, object parameter)
		{
			Page page = CreateAndBindPage(viewModelType, parameter);

			if (ThreadHelper.IsOnMainThread)
			{
				if (CurrentApplication.MainPage != null)
				{
					await (CurrentApplication.MainPage.BindingContext as ViewModelBase).DeInitializeAsync();
				}

				CurrentApplication.MainPage = page;
			}
			else
			{
				// Off the main thread the swap is only posted, so InitializeAsync below can run
				// before the new page is shown and before the old view model is deinitialized.
				Device.BeginInvokeOnMainThread(async () =>
				{
					if (CurrentApplication.MainPage != null)
					{
						await (CurrentApplication.MainPage.BindingContext as ViewModelBase).DeInitializeAsync();
					}

					CurrentApplication.MainPage = page;
				});
			}

			// The parameter given to NavigateToAsync reaches the new view model here, after the
			// page swap on the main-thread path.
			await (page.BindingContext as ViewModelBase).InitializeAsync(parameter);
		}

        protected Type GetPageTypeForViewModel(Type viewModelType)
        {
            if (!_mappings.ContainsKey(viewModelType))
            {
                throw new KeyNotFoundException(
                    string.Format("No map for ${0} was found on navigation mappings", viewModelType));
            }

            return _mappings[viewModelType];
        }

        protected Page CreateAndBindPage(Type viewModelType, object parameter)
        {
            Type pageType = GetPageTypeForViewModel(viewModelType);
            if (pageType == null)
            {
                throw new Exception(string.Format("Mapping type for {0} is not a page", viewModelType));
            }

            // Page types need a parameterless constructor for Activator.CreateInstance. The home
            // page gets the background with the logo, every other mapped page the one without.
            Page page = Activator.CreateInstance(pageType) as Page;
			if (pageType == typeof(SelrinorRemoteHomePage))
			{
				page.BackgroundImage = "bgwithlogo";
			}
			else 
			{
				page.BackgroundImage = "bgnologo";
			}


			
            // View models come from the Unity container, so an unregistered view model type is
            // built as a new instance on each navigation.
            ViewModelBase viewModel = ViewModelLocator.Instance.Resolve(viewModelType) as ViewModelBase;
            page.BindingContext = viewModel;

            return page;
        }

        private void CreatePageViewModelMappings()
		{
			_mappings.Add(typeof(SelrinorRemoteHomeViewModel), typeof(SelrinorRemoteHomePage));
			_mappings.Add(typeof(SelrinorWelcomeViewModel), typeof(SelrinorWelcomePage));
			_mappings.Add(typeof(UriWebViewModel), typeof(UriWebViewPage));
            _mappings.Add(typeof(SelrinorSafetyCarouselViewModel), typeof(SelrinorSafetyCarouselPage));
			_mappings.Add(typeof(SelrinorMainPairingViewModel), typeof(SelrinorMainPairingPage));
			_mappings.Add(typeof(SelrinorSelectOpenerViewModel), typeof(SelrinorSelectOpenerPage));
			_mappings.Add(typeof(SelrinorSetupStep2ViewModel), typeof(SelrinorSetupStep2Page));
			_mappings.Add(typeof(SelrinorSetupStep2bViewModel), typeof(SelrinorSetupStep2bPage));
			_mappings.Add(typeof(SelrinorSetupStep3ViewModel), typeof(SelrinorSetupStep3Page));
			_mappings.Add(typeof(SelrinorSetupStep3DipsViewModel), typeof(SelrinorSetupStep3DipsPage));
			_mappings.Add(typeof(SelrinorSetupStep4ViewModel), typeof(SelrinorSetupStep4Page));
            _mappings.Add(typeof(SelrinorSetupStep4bViewModel), typeof(SelrinorSetupStep4bPage));
			_mappings.Add(typeof(SelrinorSetupStep5ViewModel), typeof(SelrinorSetupStep5Page));
			_mappings.Add(typeof(SelrinorSuccessViewModel), typeof(SelrinorSuccessPage));
			_mappings.Add(typeof(PinchZoomImageViewModel), typeof(PinchZoomImagePage));
			_mappings.Add(typeof(SelrinorFAQViewModel), typeof(SelrinorFAQPage));

        }



		private void CreateMessengerSubscriptions()
		{

		}

    }
}   
