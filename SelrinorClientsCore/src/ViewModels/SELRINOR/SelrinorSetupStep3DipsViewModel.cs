/*
 * Lets the user set each DIP switch and then programs those settings into the hardware over
 * Bluetooth LE. InitializeAsync reads the stored profile, builds one switch view and number label
 * per switch in the shared grid, and subscribes to the scan events; DeInitializeAsync removes
 * those subscriptions. NextAdvAsync copies the switch values into the profile and saves it. It
 * then writes at once, or, if a device is known but not connected, offers a rescan whose
 * hardware-found handler pairs and then writes. WriteDIPInformation opens a progress dialog, and
 * the write-complete handler closes it before offering step four.
 */
using Selrinor.Clients.Core.DataServices.Base;
using Selrinor.Clients.Core.Events;
using Selrinor.Clients.Core.Models;
using Selrinor.Clients.Core.Resources;
using Selrinor.Clients.Core.Services;
using Selrinor.Clients.Core.ViewModels.Base;
using Selrinor.Clients.Core.Views;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Selrinor.Clients.Core.ViewModels.SELRINOR
{
    public partial class SelrinorSetupStep3DipsViewModel : ViewModelBase
    {
        #region Private Members

        /// <summary>
        /// Step three stores the chosen switch count through this same service before navigating
        /// here, and InitializeAsync reads that count back.
        /// </summary>
        private ISelrinorProfileService _arqprofileservice;
        private readonly IBLEScanService _blescanservice;        
        private readonly IBLEDeviceService _bledeviceservice;

        #endregion

        #region Constructor

        /// <summary>
        /// Public constructor
        /// </summary>      
        public SelrinorSetupStep3DipsViewModel(ISelrinorProfileService arqprofsrvc, IBLEScanService scanservice, IBLEDeviceService bledevicesrvc)
        {
            _blescanservice = scanservice;            
            _bledeviceservice = bledevicesrvc;
            _arqprofileservice = arqprofsrvc;

            // The legend views live as long as the instance and are reused on every
            // InitializeAsync, so their padding is set once here.
            _onofftextv.Padding = new Thickness(10, 0, 0, 0);
            _plusminustextv.Padding = new Thickness(10, 0, 0, 0);            
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each read of the property builds a new Command wrapping the same handler.
        /// </summary>
        public ICommand NextCommand { get { return new Command(NextAdvAsync); } }
        public ICommand BackArrowTapped { get { return new Command(BackArrowAsync); } }
        #endregion

        #region Private Methods       

        private async void BackArrowAsync(object obj)
        {
            await NavigationService.NavigateToAsync<SelrinorSetupStep3ViewModel>();
        }

        /// <summary>
        /// Event to trigger the next action
        /// </summary>
        /// <param name="obj">command param</param>
        private async void NextAdvAsync(object obj)
        {
            // currentProfile supplies the positions and count; selrinorProfile is the copy that is
            // updated and saved.
            ORMUserProfile currentProfile = _arqprofileservice.GetSelrinorProfile();
            ORMUserProfile selrinorProfile = _arqprofileservice.GetInitializedSelrinorProfile();
            // Cleared so the saved list holds only the values read from the views now, one entry
            // per switch in column order.
            selrinorProfile.DipSwitches.Clear();

            // Indexing assumes that InitializeAsync built the matching list from the same profile
            // with DipSwitchCount entries. For a DipPositions value other than 2 or 3, DipSwitches
            // stays empty and is saved empty.
            if (currentProfile.DipPositions == 2)
            {
                for (int ctr = 0; ctr < currentProfile.DipSwitchCount; ctr++)
                {
                    selrinorProfile.DipSwitches.Add(new ORMDipSwitch { SwitchValue = _twoposswitches[ctr].SwitchValue });
                }
            }
            else if (currentProfile.DipPositions == 3)
            {
                for (int ctr = 0; ctr < currentProfile.DipSwitchCount; ctr++)
                {
                    selrinorProfile.DipSwitches.Add(new ORMDipSwitch { SwitchValue = _threeposswitches[ctr].SwitchValue });
                }
            }

            // WriteDIPInformation reads the values back through GetSelrinorProfile rather than
            // from the views, so this save must come first.
            _arqprofileservice.UpdateSelrinorProfile(selrinorProfile);            

            // A null device takes the else branch and writes directly; only a device that is
            // present but not connected brings up the dialog.
            if (_bledeviceservice.BleDevice != null && _bledeviceservice.BleDevice.State != Plugin.BLE.Abstractions.DeviceState.Connected)
            {
                // When the user confirms, the scan restarts; a found device then pairs and writes
                // again through BLEScan_OnSELRINORHardwareFound.
                DependencyService.Get<IPlatformSpecificInterface>().ShowConfirmDialog("Not Connected", AppResources.programming_nolonger_paried, AppResources.ok_text, RestartBleScan);
            }
            else
            {
                WriteDIPInformation();
            }
        }

        /// <summary>
        /// Also runs as the confirm callback after a successful pairing. The back arrow hidden here
        /// is shown again only by InitializeAsync.
        /// </summary>
        public async void WriteDIPInformation()
        {
            IsBackArrowVisible = false;
            // Added for this write only; the handler removes itself when the write completes.
            _bledeviceservice.OnBLEWriteDIPComplete += BLEDevice_OnBLEWriteDIPComplete;            
            DependencyService.Get<IPlatformSpecificInterface>().ShowProgressDialog(true, AppResources.programming_loading_text);

            // On a simulator no Bluetooth write is made: after a 4000 ms delay the progress dialog
            // closes and the success dialog leads to step four.
            if (DependencyService.Get<IPlatformSpecificInterface>().CheckIfSimulator())
            {
                await Task.Delay(4000);
                DependencyService.Get<IPlatformSpecificInterface>().HideProgressDialog();
                DependencyService.Get<IPlatformSpecificInterface>().ShowConfirmDialog(AppResources.programming_successful_title, AppResources.programming_successful_message, AppResources.ok_text, "", NavigateToStepFour, null);
            }
            else
            {
                var currentprofile = _arqprofileservice.GetSelrinorProfile();

                // Flattens the profile's switch objects to their integer values in stored order,
                // switch 1 first.
                List<int> switchvalues = new List<int>();

                foreach (var switchvalue in currentprofile.DipSwitches)
                {
                    switchvalues.Add(switchvalue.SwitchValue);
                }

                // The progress dialog is closed by the OnBLEWriteDIPComplete handler, not when
                // this await returns.
                await _bledeviceservice.WriteDIPConfiguration(currentprofile.DipPositions, currentprofile.DipSwitchCount, switchvalues);
            }
        }

        private void BLEDevice_OnBLEWriteDIPComplete(object sender, BLEWriteDIPCompleteEventArgs e)
        {
            // Unsubscribing first means each write is handled once, even though
            // WriteDIPInformation subscribes again for every later write.
            _bledeviceservice.OnBLEWriteDIPComplete -= BLEDevice_OnBLEWriteDIPComplete;
            DependencyService.Get<IPlatformSpecificInterface>().HideProgressDialog();
            DependencyService.Get<IPlatformSpecificInterface>().ShowConfirmDialog("Success", AppResources.programming_successful_message, AppResources.ok_text, NavigateToStepFour);
        }

        private async void NavigateToStepFour()
        {
            // The current main page's type name goes along as navigation data.
            await NavigationService.NavigateToAsync<SelrinorSetupStep4ViewModel>(Xamarin.Forms.Application.Current.MainPage.GetType().ToString());
        }

        /// <summary>
        /// Handles restarting the ble scan if autoconnect is not possible
        /// </summary>
        private async void RestartBleScan()
        {
            // On a device, the scan ends in one of the two handlers subscribed by InitializeAsync.
            // On a simulator no scan runs, and confirming the dialog goes straight to step four.
            if (!DependencyService.Get<IPlatformSpecificInterface>().CheckIfSimulator())
            {
                await _blescanservice.StartScan(false, false);
            }
            else
            {
                DependencyService.Get<IPlatformSpecificInterface>().ShowConfirmDialog("Paired", "Paired", AppResources.ok_text, NavigateToStepFour);
            }
        }

        /// <summary>
        /// Handles the event if the SELRINOR hardware is not found close to the device
        /// </summary>
        /// <param name="sender">object sending</param>
        /// <param name="e">event args</param>
        private async void BLEScan_OnSELRINORHardwareNotFound(object sender, SELRINORHardwareNotFoundEventArgs e)
        {
            // Closes any open progress dialog before the action sheet appears.
            DependencyService.Get<IPlatformSpecificInterface>().HideProgressDialog();
            ActionSheetConfig deviceactionsheetConfig = new ActionSheetConfig();

            // Only this first entry has an action, restarting the scan; the help and cancel
            // entries get no ActionToTake here.
            ActionConfig firstconfig = new ActionConfig
            {
                Message = AppResources.start_over_text,
                ActionToTake = RestartBleScan
            };

            ActionConfig secondconfig = new ActionConfig
            {
                Message = AppResources.help_page,
            };

            ActionConfig thirdconfig = new ActionConfig
            {
                Message = AppResources.cancel_text,
            };

            deviceactionsheetConfig.ActionConfigs = new List<ActionConfig>();
            deviceactionsheetConfig.ActionConfigs.Add(firstconfig);
            deviceactionsheetConfig.ActionConfigs.Add(secondconfig);
            deviceactionsheetConfig.ActionConfigs.Add(thirdconfig);
            deviceactionsheetConfig.Title = AppResources.unable_to_pair;

            DependencyService.Get<IPlatformSpecificInterface>().ShowActionSheet(deviceactionsheetConfig);
        }

        /// <summary>
        /// Handles the event if the SELRINOR hardware is found
        /// </summary>
        /// <param name="sender">object sending</param>
        /// <param name="e">event args</param>
        private async void BLEScan_OnSELRINORHardwareFound(object sender, SELRINORHardwareFoundEventArgs e)
        {
            // On a simulator the device service is not initialized, but the success dialog still
            // appears.
            if (!DependencyService.Get<IPlatformSpecificInterface>().CheckIfSimulator())
            {
                await _bledeviceservice.Init(e.Device);
            }

            DependencyService.Get<IPlatformSpecificInterface>().HideProgressDialog();
            // Confirming runs WriteDIPInformation, which writes the values that NextAdvAsync
            // saved.
            DependencyService.Get<IPlatformSpecificInterface>().ShowConfirmDialog("Success", AppResources.successful_pairing_dialog_message, AppResources.ok_text, WriteDIPInformation);
        }
        #endregion  
        
         /// <summary>
        /// De-Initialize the SELRINOR DIP switches page
        /// </summary>
        /// <returns>A native Task (no return data)</returns>
        public override async Task DeInitializeAsync()
        {
            
            // Removes the handlers added by InitializeAsync; the add and remove must stay paired,
            // or a handler would run once per extra subscription.
            _blescanservice.OnSELRINORHardwareFound -= BLEScan_OnSELRINORHardwareFound;
            _blescanservice.OnSELRINORHardwareNotFound -= BLEScan_OnSELRINORHardwareNotFound;
        }

        /// <summary>
        /// Initialize the SELRINOR DIP switches page
        /// </summary>
        /// <param name="navigationData">A bundle of data if any</param>
        /// <returns>A native Task (no return data)</returns>
        public override async Task InitializeAsync(object navigationData)
        {
            // Reset on every visit, because an earlier write hides the back arrow.
            IsBackArrowVisible = true;
            IsBusy = true;
            // The grid stays hidden while it is rebuilt and is shown again at the end.
            GridIsVisible = false;

            ORMUserProfile selrinorProfile = _arqprofileservice.GetSelrinorProfile();
            // The grid and both lists outlive a visit, so they are emptied here. Otherwise a
            // second visit would add a second set of switches and shift the indexes NextAdvAsync
            // reads.
            _controldipsgrid.Children.Clear();
            _controldipsgrid.ColumnDefinitions.Clear();
            _controldipsgrid.RowDefinitions.Clear();
            _twoposswitches.Clear();
            _threeposswitches.Clear();            

            _blescanservice.OnSELRINORHardwareFound += BLEScan_OnSELRINORHardwareFound;
            _blescanservice.OnSELRINORHardwareNotFound += BLEScan_OnSELRINORHardwareNotFound;

            // Both legends are hidden first, and only the one matching DipPositions is shown
            // below.
            _plusminustextv.IsVisible = false;
            _onofftextv.IsVisible = false;

            // Column 0 holds the legend at a weight of 8 star.
            ColumnDefinition columnDef1 = new ColumnDefinition();
            columnDef1.Width = new GridLength(8, GridUnitType.Star);
            _controldipsgrid.ColumnDefinitions.Add(columnDef1);

            //ROW 1 STARTS HERE
            RowDefinition rowOne = new RowDefinition();
            // A 70/30 star split puts the switches in row 0 and their number labels in row 1.
            rowOne.Height = new GridLength(70, GridUnitType.Star);
            _controldipsgrid.RowDefinitions.Add(rowOne);

            //ROW 2 STARTS HERE
            RowDefinition rowTwo = new RowDefinition();
            rowTwo.Height = new GridLength(30, GridUnitType.Star);
            _controldipsgrid.RowDefinitions.Add(rowTwo);            
            
            // Integer division spreads 92 star units over the switch columns, which with column
            // 0's 8 gives a total near 100. For example, 8 switches give 11 each (8 + 88 = 96), 12
            // give 7 each (8 + 84 = 92), and 7 give 13 each (8 + 91 = 99).
            var switchColumnWidth = 92 / selrinorProfile.DipSwitchCount;

            if (selrinorProfile.DipPositions == 2)
            {
                _onofftextv.IsVisible = true;

                // End alignment places the on/off legend against the first switch column.
                _onofftextv.HorizontalOptions = LayoutOptions.End;
                _controldipsgrid.Children.Add(_onofftextv);

                Grid.SetRow(_onofftextv, 0);
                Grid.SetColumn(_onofftextv, 0);

                for (int ctr = 0; ctr < selrinorProfile.DipSwitchCount; ctr++)
                {
                    ColumnDefinition columnDef = new ColumnDefinition();                 
                    columnDef.Width = new GridLength(switchColumnWidth, GridUnitType.Star);
                    _controldipsgrid.ColumnDefinitions.Add(columnDef);

                    TwoPositionSwitchView dipSwitch = new TwoPositionSwitchView();
                    dipSwitch.IsVisible = true;
                    dipSwitch.HorizontalOptions = LayoutOptions.Center;
                    _controldipsgrid.Children.Add(dipSwitch);

                    Grid.SetRow(dipSwitch, 0);
                    // Switch ctr goes in column ctr + 1, because column 0 holds the legend.
                    Grid.SetColumn(dipSwitch, ctr + 1);

                    Label dipNumLbl = new Label();
                    // Labels are numbered from 1, so the first switch reads "1".
                    dipNumLbl.Text = (ctr + 1).ToString();
                    dipNumLbl.HorizontalOptions = LayoutOptions.Center;
                    dipNumLbl.VerticalOptions = LayoutOptions.Start;
                    dipNumLbl.Style = (Style)Xamarin.Forms.Application.Current.Resources["LabelStyleRegularLittle"];
                    _controldipsgrid.Children.Add(dipNumLbl);

                    Grid.SetRow(dipNumLbl, 1);
                    Grid.SetColumn(dipNumLbl, ctr + 1);

                    // List order matches column order, which NextAdvAsync relies on when it reads
                    // values by index.
                    _twoposswitches.Add(dipSwitch);
                }
            }

            // A separate if, not an else: with any DipPositions other than 2 or 3, the grid keeps
            // only the legend column and its two rows, with no switches.
            if (selrinorProfile.DipPositions == 3)
            {
                _plusminustextv.IsVisible = true;

                _controldipsgrid.Children.Add(_plusminustextv);

                Grid.SetRow(_plusminustextv, 0);
                Grid.SetColumn(_plusminustextv, 0);

                for (int ctr = 0; ctr < selrinorProfile.DipSwitchCount; ctr++)
                {
                    ColumnDefinition columnDef = new ColumnDefinition();
                    columnDef.Width = new GridLength(switchColumnWidth, GridUnitType.Star);
                    _controldipsgrid.ColumnDefinitions.Add(columnDef);

                    ThreePositionSwitchView dipSwitch = new ThreePositionSwitchView();
                    dipSwitch.IsVisible = true;
                    dipSwitch.HorizontalOptions = LayoutOptions.Center;
                    _controldipsgrid.Children.Add(dipSwitch);

                    Grid.SetRow(dipSwitch, 0);
                    Grid.SetColumn(dipSwitch, ctr + 1);

                    Label dipNumLbl = new Label();
                    dipNumLbl.Text = (ctr + 1).ToString();
                    dipNumLbl.HorizontalOptions = LayoutOptions.Center;
                    dipNumLbl.VerticalOptions = LayoutOptions.Start;
                    dipNumLbl.Style = (Style)Xamarin.Forms.Application.Current.Resources["LabelStyleRegularLittle"];
                    _controldipsgrid.Children.Add(dipNumLbl);
                    Grid.SetRow(dipNumLbl, 1);
                    Grid.SetColumn(dipNumLbl, ctr + 1);

                    _threeposswitches.Add(dipSwitch);
                }
            }

            // Shown only after every child has been added.
            GridIsVisible = true;
            IsBusy = false;
        }
    }
}
