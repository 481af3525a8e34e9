/*
 * Backs the FAQ screen. It holds the FAQ groups, remembers which page opened it, and fills two
 * display strings when it initializes: the version number from the platform-specific service, and
 * the BLE device's firmware version when a device is connected. InitializeAsync stores the opening
 * page's full type name. The back arrow and the more-FAQs link both read that name, so
 * InitializeAsync must run before either is used. All moves between screens go through the base
 * class's NavigationService.
 */
using System;
using Selrinor.Clients.Core.ViewModels.Base;
using System.Windows.Input;
using Xamarin.Forms;
using Selrinor.Clients.Core.Models;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Selrinor.Clients.Core.Services;
using Selrinor.Clients.Core.ViewModels.SELRINOR;
using Selrinor.Clients.Core.Resources;
using Selrinor.Clients.Core.Helpers;
using Plugin.BLE.Abstractions;
using Selrinor.Clients.Core.Pages.SELRINOR;

namespace Selrinor.Clients.Core.ViewModels.SELRINOR
{
    public class SelrinorFAQViewModel : ViewModelBase
    {
		private readonly IAnalyticsManager _analyticsmanager;

        ObservableCollection<FAQItemGroup> _allfaqitems;
        public ObservableCollection<FAQItemGroup> AllFAQItems
        {
            get { return _allfaqitems; }
            set { _allfaqitems = value; }
        }

        /// <summary>
        /// Each read of this property builds a new Command that is bound to the handler.
        /// </summary>
        public ICommand BackArrowTapped
        {
			get { return new Command(BackArrowAsync); }
        }

        public ICommand UriViewTapped
        {
			get { return new Command(UriViewClickedAsync); }
        }

        /// <summary>
        /// Full type name of the page that navigated here, taken from the navigation data. It stays
        /// null when no data is passed, and then the back arrow matches no case and does nothing.
        /// </summary>
        private string _pagecomingfrom;
		private readonly IBLEScanService _blescanservice;
		private readonly IBLEDeviceService _bledeviceservice;

        public SelrinorFAQViewModel(IBLEScanService scanservice, IBLEDeviceService bledevicesrvc, IAnalyticsManager analyticsmgr)
        {
			_blescanservice = scanservice;
			_bledeviceservice = bledevicesrvc;
            _analyticsmanager = analyticsmgr;

			_allfaqitems = FAQItemGroup.All;
        }

        /// <summary>
        /// Logs the hyperlink event, then opens the web view on the FAQ link. It passes both this
        /// page's name and the page that opened the FAQ, so the chain of callers is carried
        /// forward.
        /// </summary>
        private async void UriViewClickedAsync(object obj)
        {
            _analyticsmanager.TrackEvent(EventCategory.Hyperlinks, "MoreFAQs", "");
            var parameters = new PageParameters();
            parameters.Uri = AppResources.hyperlnk_faq;
            parameters.CallingPage = "SelrinorFAQPage";
            parameters.PreviousCallingPage = _pagecomingfrom;
            await NavigationService.NavigateToAsync<UriWebViewModel>(parameters);
        }

        /// <summary>
        /// Maps the caller's fully qualified page name back to its view model. The strings must
        /// match exactly. For example, SelrinorSetupStep5ViewModel passes the welcome page's name,
        /// which leads back to SelrinorWelcomeViewModel. A name that is not listed leaves the user
        /// on this page.
        /// </summary>
        private async void BackArrowAsync(object obj) 
        {
			switch (_pagecomingfrom)
			{
				case "Selrinor.Clients.Core.Pages.SELRINOR.SelrinorSetupStep2Page":
					await NavigationService.NavigateToAsync<SelrinorSetupStep2ViewModel>();
					break;
				case "Selrinor.Clients.Core.Pages.SELRINOR.SelrinorMainPairingPage":
					await NavigationService.NavigateToAsync<SelrinorMainPairingViewModel>();
					break;
				case "Selrinor.Clients.Core.Pages.SELRINOR.SelrinorSetupStep2bPage":
					await NavigationService.NavigateToAsync<SelrinorSetupStep2bViewModel>();
					break;
				case "Selrinor.Clients.Core.Pages.SELRINOR.SelrinorSetupStep3Page":
					await NavigationService.NavigateToAsync<SelrinorSetupStep3ViewModel>();
					break;
				case "Selrinor.Clients.Core.Pages.SELRINOR.SelrinorSetupStep4Page":
					await NavigationService.NavigateToAsync<SelrinorSetupStep4ViewModel>();
                    break;
                case "Selrinor.Clients.Core.Pages.SELRINOR.SelrinorWelcomePage":
                    await NavigationService.NavigateToAsync<SelrinorWelcomeViewModel>();
                    break;
			}
        }

		public override async Task DeInitializeAsync()
		{
		}

		private string _softwareversion;
		public string SoftwareVersion
		{
			get { return _softwareversion; }
			set 
			{ 
				_softwareversion = value;
                RaisePropertyChanged(() => SoftwareVersion);
			}
		}

		private string _firmwareversion;
		public string FirmwareVersion
		{
			get { return _firmwareversion; }
			set
			{
				_firmwareversion = value;
                RaisePropertyChanged(() => FirmwareVersion);
			}
		}

        /// <summary>
        /// ToString lets any navigation object serve as the origin. The null check on BleDevice
        /// comes before State is read, so there is no null dereference. With no device, or a device
        /// that is not connected, the label reads "Firmware Version: Not Connected!".
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
			IsBusy = true;
            if (navigationData != null)
            {
                _pagecomingfrom = navigationData.ToString();
            }

			SoftwareVersion = "Software Version: " + DependencyService.Get<IPlatformSpecificInterface>().GetVersionNumber();

			if ((_bledeviceservice.BleDevice != null) && (_bledeviceservice.BleDevice.State == DeviceState.Connected))
			{
				FirmwareVersion = "Firmware Version: " + _bledeviceservice.FwVersion;
			}
			else
			{
				FirmwareVersion = "Firmware Version: Not Connected!";
			}
			IsBusy = false;
        }
    }
}
