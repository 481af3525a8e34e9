/*
 * Content view that opens a pinch-zoom screen when tapped. The constructor resolves the navigation
 * service once from ViewModelLocator; the bound ExpandTapped command then calls ExpandClicked,
 * which navigates to PinchZoomImageViewModel.
 */
using System;
using Selrinor.Clients.Core.Enums;
using Selrinor.Clients.Core.Services;
using Selrinor.Clients.Core.ViewModels;
using Selrinor.Clients.Core.ViewModels.Base;
using System.Windows.Input;
using Selrinor.Clients.Core.Helpers;
using FFImageLoading;
using Xamarin.Forms;


namespace Selrinor.Clients.Core.Views
{
    public partial class ExpandableCameraPicView : ContentView
    {
        protected readonly INavigationService NavigationService;

        /// <summary>
        /// A new Command is built on every read of this property.
        /// </summary>
        public ICommand ExpandTapped =>
            new Command(ExpandClicked);

        public ExpandableCameraPicView()
        {
            InitializeComponent();
            NavigationService = ViewModelLocator.Instance.Resolve<INavigationService>();
        }

        async void ExpandClicked(object obj)
        {
            // Passes the runtime type name of the current main page as the navigation parameter;
            // the call is awaited inside an async void handler, so nothing awaits the navigation's
            // completion.
            await NavigationService.NavigateToAsync<PinchZoomImageViewModel>(Application.Current.MainPage.GetType().ToString());
        }
    }
}
