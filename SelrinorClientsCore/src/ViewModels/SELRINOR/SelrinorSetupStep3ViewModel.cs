/*
 * Asks how many DIP switches the product has. The constructor styles five count buttons, 7, 8, 9,
 * 10 and 12, binds them all to one command with the count as parameter, and adds them to a
 * four-row grid. InitializeAsync then shows and places the subset that fits the profile's switch
 * positions. Choosing a count records an analytics event, stores the count in the profile and
 * opens the DIP switch page, which builds that many switches.
 */
using Selrinor.Clients.Core.DataServices.Base;
using Selrinor.Clients.Core.Helpers;
using Selrinor.Clients.Core.Models;
using Selrinor.Clients.Core.Resources;
using Selrinor.Clients.Core.Services;
using Selrinor.Clients.Core.ViewModels.Base;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Selrinor.Clients.Core.ViewModels.SELRINOR
{
    public class SelrinorSetupStep3ViewModel : ViewModelBase
    {        

        #region Private Members

        private ISelrinorProfileService _arqprofileservice;
        private readonly IAnalyticsManager _analyticsmanager;

        #endregion

        #region Constructor

        /// <summary>
        /// Public constructor
        /// </summary>      
        public SelrinorSetupStep3ViewModel(ISelrinorProfileService arqprofsrvc, IAnalyticsManager analyticsmgr)
        {
            _arqprofileservice = arqprofsrvc;
            _analyticsmanager = analyticsmgr;

            // The first argument is the button text and the second its command parameter; here
            // they match. Buttons are added to the grid in this order, and their rows are assigned
            // later in InitializeAsync.
            SetupButtonStyle("7", "7", _sevenbutton);
            SetupButtonStyle("8", "8", _eightbutton);
            SetupButtonStyle("9", "9", _ninebutton);
            SetupButtonStyle("10", "10", _tenbutton);
            SetupButtonStyle("12", "12", _twelvebutton);

            // Four equal rows: two-position profiles fill all four, three-position profiles the
            // first three.
            _buttoncountgrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
            _buttoncountgrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
            _buttoncountgrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
            _buttoncountgrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
            _buttoncountgrid.HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand;
            _buttoncountgrid.Padding = new Thickness(30, 0, 30, 0);
        }

        #endregion

        #region Commands

        public ICommand helpFAQTapped { get { return new Command(helpFAQClickedAsync); } }
        public ICommand BackArrowTapped { get { return new Command(BackArrowAsync); } }
        private async void BackArrowAsync(object obj)
        {
            await NavigationService.NavigateToAsync<SelrinorSetupStep2bViewModel>();
        }

        public ICommand NumOfDipsCommand { get { return new Command(NumOfDipsClicked); } }
        /// <summary>
        /// The font size defaults to 10 and rises to 14 on iOS and 16 on Android; any other
        /// platform keeps 10.
        /// </summary>
        private void SetupButtonStyle(string btn_text, string numofdips, Button btn)
        {
            btn.Text = btn_text;
            btn.BorderWidth = 1;
            btn.WidthRequest = 250;            
            int headerfontsize = 10;
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    headerfontsize = 14;
                    break;
                case Device.Android:
                    headerfontsize = 16;
                    break;

            }
            btn.FontSize = headerfontsize;           
            btn.BorderColor = Color.White;
            btn.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["ButtonColor"];
            btn.TextColor = Color.White;
            btn.BorderRadius = 10;            
            // NumOfDipsCommand builds a new Command on each read, so each button gets its own
            // instance, all calling NumOfDipsClicked.
            btn.Command = this.NumOfDipsCommand;
            btn.CommandParameter = numofdips;
            _buttoncountgrid.Children.Add(btn);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Event Handler for the FAQ tapped
        /// </summary>
        /// <param name="obj">command param</param>
        private async void helpFAQClickedAsync(object obj)
        {
            _analyticsmanager.TrackEvent(EventCategory.Application, "FAQ", "SelrinorSetupStep3Page");
            await NavigationService.NavigateToAsync<SelrinorFAQViewModel>(Xamarin.Forms.Application.Current.MainPage.GetType().ToString());
        }

        private async void NumOfDipsClicked(object obj)
        {
            int numofdips = 0;

            if (obj != null)
            {
                // A null or non-numeric parameter leaves numofdips at 0, because TryParse sets its
                // out value to 0 on failure, and that 0 is then tracked and stored as the count.
                int.TryParse(obj.ToString(), out numofdips);
            }

            _analyticsmanager.TrackEvent(EventCategory.DIP, "Switches", numofdips.ToString());

            // The count is set on the profile from GetInitializedSelrinorProfile and written back
            // before navigating, so the next page reads the new count.
            ORMUserProfile selrinorProfile = _arqprofileservice.GetInitializedSelrinorProfile();
            // The count is set only on the profile returned by GetInitializedSelrinorProfile
            // before it is saved.
            selrinorProfile.DipSwitchCount = numofdips;
            _arqprofileservice.UpdateSelrinorProfile(selrinorProfile);
            await NavigationService.NavigateToAsync<SelrinorSetupStep3DipsViewModel>();
        }

        #endregion

        #region Observable Objects

        public string HowManySwitches
        {
            get { return AppResources.how_many_switches_text; }
        }
        private bool _gridisvisible;
        public bool GridIsVisible
        {
            get
            {
                return _gridisvisible;
            }

            set
            {
                _gridisvisible = value;
                RaisePropertyChanged(() => GridIsVisible);
            }
        }

        private Grid _buttoncountgrid = new Grid();
        public Grid ButtonCountGrid
        {
            get
            {
                return _buttoncountgrid;
            }
        }

        private Button _sevenbutton = new Button();
        private Button _eightbutton = new Button();
        private Button _ninebutton = new Button();
        private Button _tenbutton = new Button();
        private Button _twelvebutton = new Button();

        #endregion

        /// <summary>
        /// Initialize the SELRINOR Setup third page
        /// </summary>
        /// <param name="navigationData">A bundle of data if any</param>
        /// <returns>A native Task (no return data)</returns>
        public override async Task InitializeAsync(object navigationData)
        {
            IsBusy = true;
            GridIsVisible = false;
            ORMUserProfile selrinorProfile = _arqprofileservice.GetSelrinorProfile();  
            DependencyService.Get<IPlatformSpecificInterface>().CheckIfSimulator();

            // With two positions, 8, 9, 10 and 12 go in rows 0 to 3 and 7 is hidden. With three
            // positions, 7, 8 and 9 go in rows 0 to 2 and 10 and 12 are hidden. 8 and 9 keep their
            // earlier visibility, which no branch sets to false.
            if (selrinorProfile.DipPositions == 2)
            {               
                _sevenbutton.IsVisible = false;
                _eightbutton.IsVisible = true;
                _ninebutton.IsVisible = true;
                _tenbutton.IsVisible = true;
                _twelvebutton.IsVisible = true;

                Grid.SetRow(_eightbutton, 0);
                Grid.SetRow(_ninebutton, 1);
                Grid.SetRow(_tenbutton, 2);
                Grid.SetRow(_twelvebutton, 3);

            }
            else if (selrinorProfile.DipPositions == 3)
            {
                _sevenbutton.IsVisible = true;
                _tenbutton.IsVisible = false;
                _twelvebutton.IsVisible = false;
                
                Grid.SetRow(_sevenbutton, 0);
                Grid.SetRow(_eightbutton, 1);
                Grid.SetRow(_ninebutton, 2);
            }

            // Shown only after visibility and rows are settled.
            GridIsVisible = true;
            IsBusy = false;
        }

        /// <summary>
        /// Nothing to release: the buttons and the grid belong to this instance and were never
        /// subscribed to any service event.
        /// </summary>
        public override async Task DeInitializeAsync()
        {
            
        }
    }
}
