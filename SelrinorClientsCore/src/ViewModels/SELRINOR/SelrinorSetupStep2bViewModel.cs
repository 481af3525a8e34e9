/*
 * Records how many dip positions the user picks, logs it and moves on to setup step three. The
 * chosen button's command parameter is parsed into an integer and written into the profile from
 * GetInitializedSelrinorProfile, which is then saved through UpdateSelrinorProfile. Back returns
 * to step two and help opens the FAQ with the current page's type name.
 */
using System;
using System.Windows.Input;
using System.Threading.Tasks;

using Xamarin.Forms;

using Selrinor.Clients.Core.Services;
using Selrinor.Clients.Core.ViewModels.Base;
using Selrinor.Clients.Core.Models;
using Selrinor.Clients.Core.DataServices.Base;
using Selrinor.Clients.Core.Enums;
using Selrinor.Clients.Core.Resources;
using Selrinor.Clients.Core.Helpers;

namespace Selrinor.Clients.Core.ViewModels.SELRINOR
{
    public class SelrinorSetupStep2bViewModel: ViewModelBase
    {

        private ISelrinorProfileService _arqprofileservice;
        private readonly IAnalyticsManager _analyticsmanager;

        public SelrinorSetupStep2bViewModel(ISelrinorProfileService arqprofsrvc, IAnalyticsManager analyticsmgr)
        {
            _arqprofileservice = arqprofsrvc;
            _analyticsmanager = analyticsmgr;
        }


        public ICommand helpFAQTapped
        {
            get
            {
                return new Command(helpFAQClickedAsync);
            }
        }


        /// <summary>
        /// The button's command parameter carries the position count, which TwoOrThreeClicked
        /// parses.
        /// </summary>
        public ICommand ButtonPosCommand
        {
            get
            {
                return new Command(TwoOrThreeClicked);
            }
        }

        public ICommand BackArrowTapped
        {
            get
            {
                return new Command(BackArrowAsync);
            }
        }

        private async void BackArrowAsync(object obj)
        {
            await NavigationService.NavigateToAsync<SelrinorSetupStep2ViewModel>();
        }


        private async void helpFAQClickedAsync(object obj)
        {
            _analyticsmanager.TrackEvent(EventCategory.Application, "FAQ", "SelrinorSetupStep2bPage");
            //need to pass data to viewmodel, pass current xamarin viewmodel
            await NavigationService.NavigateToAsync<SelrinorFAQViewModel>(Xamarin.Forms.Application.Current.MainPage.GetType().ToString());
        }

        //update the profile model with new information on number of dips and move on to next page
        private async void TwoOrThreeClicked(object obj)
        {
            // Stays 0 when the parameter is null or not an integer; for example, "3" gives 3,
            // while "two" leaves 0, and 0 is still saved and logged.
            int buttonno = 0;
            if (obj != null)
                Int32.TryParse(obj.ToString(), out buttonno);

            //update selrinor profile with number of dip positions
            ORMUserProfile arqprofile = _arqprofileservice.GetInitializedSelrinorProfile();

            // The profile is read, changed and written back through the service, so this count
            // must be set before UpdateSelrinorProfile is called.
            arqprofile.DipPositions = buttonno;

            _arqprofileservice.UpdateSelrinorProfile(arqprofile);

            // The analytics label is the parsed count, such as "3".
            _analyticsmanager.TrackEvent(EventCategory.DIP, "Positions", buttonno.ToString());

            await NavigationService.NavigateToAsync<SelrinorSetupStep3ViewModel>();
        }

        /// <summary>
        /// Only toggles IsBusy; nothing is loaded or subscribed, so DeInitializeAsync has nothing
        /// to undo.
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
