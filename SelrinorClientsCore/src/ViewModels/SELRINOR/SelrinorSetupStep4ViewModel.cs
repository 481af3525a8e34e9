/*
 * Handles two commands for the step-four page. A FAQ tap logs an analytics event and opens the FAQ
 * page, passing the current main page's type name, and Next opens step 4b. The class keeps no
 * state, and InitializeAsync does no work between setting IsBusy and clearing it.
 */
using Selrinor.Clients.Core.Helpers;
using Selrinor.Clients.Core.ViewModels.Base;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Selrinor.Clients.Core.ViewModels.SELRINOR
{
    public class SelrinorSetupStep4ViewModel : ViewModelBase
    {        

        #region Private Members

        private readonly IAnalyticsManager _analyticsmanager;

        #endregion

        #region Constructor

        /// <summary>
        /// Public constructor
        /// </summary>      
        public SelrinorSetupStep4ViewModel(IAnalyticsManager analyticsmgr)
        {            
            _analyticsmanager = analyticsmgr;
        }

        #endregion

        #region Commands

        public ICommand helpFAQTapped { get { return new Command(helpFAQClickedAsync); } }
        public ICommand NextCommand { get { return new Command(NextClicked); } }
        #endregion

        #region Private Methods

        /// <summary>
        /// Event Handler for the FAQ tapped
        /// </summary>
        /// <param name="obj">command param</param>
        private async void helpFAQClickedAsync(object obj)
        {
            // The third argument names this page, so FAQ taps from step three and step four are
            // logged apart.
            _analyticsmanager.TrackEvent(EventCategory.Application, "FAQ", "SelrinorSetupStep4Page");
            await NavigationService.NavigateToAsync<SelrinorFAQViewModel>(Xamarin.Forms.Application.Current.MainPage.GetType().ToString());
        }

        private async void NextClicked(object obj)
        {
            await NavigationService.NavigateToAsync<SelrinorSetupStep4bViewModel>();
        }
        #endregion             
        
        public override async Task DeInitializeAsync()
        {
            
        }

        /// <summary>
        /// Initialize the SELRINOR Setup fourth page
        /// </summary>
        /// <param name="navigationData">A bundle of data if any</param>
        /// <returns>A native Task (no return data)</returns>
        public override async Task InitializeAsync(object navigationData)
        {
            // IsBusy is cleared straight after being set, because this page loads nothing.
            IsBusy = true;            
            IsBusy = false;
        }
    }
}
