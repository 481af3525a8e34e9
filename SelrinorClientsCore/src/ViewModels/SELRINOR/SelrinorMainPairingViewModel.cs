/*
 * Runs the pairing screen: the pair button checks location permission and starts a BLE scan, and
 * scan events then show dialogs, initialize the device service and offer a firmware check. When
 * the check completes, the user can download an update from AWS, and a finished download starts
 * bootloading, whose OTAU events drive a progress dialog. After verification the code waits,
 * rescans silently, and the silent-found handler closes out to step two. Every handler is attached
 * in InitializeAsync and detached in DeInitializeAsync, so events reach this view model only
 * between those calls. The isdebugmode flag, toggled by the nav icon, forces the update prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using FFImageLoading;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Selrinor.Clients.Core.Services;
using Selrinor.Clients.Core.ViewModels.Base;
using Selrinor.Clients.Core.Events;
using Selrinor.Clients.Core.Models;
using Selrinor.Clients.Core.Resources;
using Selrinor.Clients.Core.Enums;
using Selrinor.Clients.Core.Helpers;

using Plugin.Permissions;


namespace Selrinor.Clients.Core.ViewModels.SELRINOR
{
    //main page for pairing page which also includes other pages as well

    public class SelrinorMainPairingViewModel : ViewModelBase
    {

        /// <summary>
        /// Scan service whose found, silent-found, not-found and status events drive the pairing
        /// dialogs, and whose StartScan is called again after a failed first scan and after a
        /// firmware verify.
        /// </summary>
        private readonly IBLEScanService _blescanservice;
        private readonly IBLEDeviceService _bledeviceservice;
        private readonly IAWSService _awsservice;
        private readonly IAnalyticsManager _analyticsmanager;
        /// <summary>
        /// Starts false, is flipped only by NavIconClicked, and is read only in
        /// BLEDevice_OnBLECheckFirmwareComplete, where true shows the update prompt even when the
        /// firmware filename is empty.
        /// </summary>
        private bool isdebugmode;

        // Back arrow can be clicked from here.
        public System.Windows.Input.ICommand BackArrowTapped
        {
            // Each read of the property builds a new Command around the handler, so no command
            // instance is cached between reads.
            get
            {
                return new Command(BackArrowAsync);
            }
        }


        /// <summary>
        /// Tapping the nav icon toggles the debug flag and shows a toast; it does not navigate.
        /// </summary>
        public System.Windows.Input.ICommand NavIconTapped
        {
            get
            {
                return new Command(NavIconClicked);
            }
        }


        /// <summary>
        /// The same handler is also run by the start-over option of the unable-to-pair action
        /// sheet, so a retry repeats the permission check and a fresh scan.
        /// </summary>
        public System.Windows.Input.ICommand PairButtonClicked
        {

            get
            {
                return new Command(HandlePairButtonClicked);

            }

        }

        /// <summary>
        /// Only stores the services; no events are subscribed until InitializeAsync runs.
        /// </summary>
        public SelrinorMainPairingViewModel(IBLEScanService scanservice, IBLEDeviceService bledevicesrvc, IAWSService awsservice, IAnalyticsManager analyticsmgr)
        {
            _blescanservice = scanservice;
            _bledeviceservice = bledevicesrvc;
            _awsservice = awsservice;
            _analyticsmanager = analyticsmgr;
        }

        #region Event Handles

        //finished updating firmware. Should be device booting up with new firmware
        private async void OTAU_OnOTAUImageVerifyComplete(object sender, OTAUImageVerifyCompleteEventArgs e)
        {
            // Hide the progress bar in the utility
            DependencyService.Get<IPlatformSpecificInterface>().HideProgressDialog();
            // The transfer or verifying dialog is replaced by a spinner-only rebooting message,
            // which stays up through the wait below.
            DependencyService.Get<IPlatformSpecificInterface>().ShowProgressDialog(showspinneronly: true, title: AppResources.ota_rebooting_message);

            // Fixed wait of 10000 ms (10 s) before scanning again; the rebooting spinner is hidden
            // later by the silent-found handler, not here.
            await Task.Delay(10000);

            // After logging, a silent scan starts; if the device is found,
            // BLEScan_OnSELRINORHardwareFoundSilent reinitializes it and leads to step two.
            _analyticsmanager.TrackEvent(EventCategory.OTAU, "Verify", "Completed");

            //keep scanning
            await _blescanservice.StartScan(issilentscan: true);
        }

        private void OTAU_OnOTAUImageTransferPercent(object sender, OTAUImageTransferPercentEventArgs e)
        {
            // Builds the label as percent, two line breaks, then the popup text, and also passes
            // the percentage as the bar value; for example, 42 gives "42%", a blank line, the
            // text, and a bar at 42 of the 0 to 100 range set by the start handler.
            DependencyService.Get<IPlatformSpecificInterface>().UpdateProgressDialog(e.Percentage.ToString() + '%' + Environment.NewLine + Environment.NewLine + AppResources.ota_process_popup_text, e.Percentage);

        }

        /// <summary>
        /// Ends the determinate progress bar and swaps in a verifying spinner, which the
        /// verify-complete handler later replaces.
        /// </summary>
        private void OTAU_OnOTAUImageTransferComplete(object sender, OTAUImageTransferCompleteEventArgs e)
        {
            //completed
            //dismiss loader
            DependencyService.Get<IPlatformSpecificInterface>().HideProgressDialog();
            _analyticsmanager.TrackEvent(EventCategory.OTAU, "Transfer", "Completed");

            //this indicates that completion of file sent but need to wait to see if device actually flips to target app
            DependencyService.Get<IPlatformSpecificInterface>().ShowProgressDialog(showspinneronly: true, title: AppResources.ota_verifying_message);
        }

        /// <summary>
        /// Only logs the warning and closes the dialog; unlike the error handler, it shows no
        /// message and does not navigate.
        /// </summary>
        private void OTAU_OnOTAUImageTransferWarning(object sender, OTAUImageTransferWarningEventArgs e)
        {
            _analyticsmanager.TrackEvent(EventCategory.OTAU, "Transfer", "Warning");
            DependencyService.Get<IPlatformSpecificInterface>().HideProgressDialog();
        }

        //"Start to transfer OTA image..."
        private void OTAU_OnOTAUImageTransferStart(object sender, OTAUImageTransferStartEventArgs e)
        {
            // Opens a determinate dialog with range 0 to 100 at 0, using the same label layout
            // that the percent handler updates.
            _analyticsmanager.TrackEvent(EventCategory.OTAU, "Transfer", "Start");
            // Dim background
            DependencyService.Get<IPlatformSpecificInterface>().ShowProgressDialog(false, "0%" + Environment.NewLine + Environment.NewLine + AppResources.ota_process_popup_text, 0, 100);
        }

        /// <summary>
        /// Logs, closes the progress dialog and shows an error whose OK button moves to step two,
        /// so a failed transfer still lets setup continue.
        /// </summary>
        private void OTAU_OnOTAUImageTransferError(object sender, OTAUImageTransferErrorEventArgs e)
        {
            _analyticsmanager.TrackEvent(EventCategory.OTAU, "Transfer", "Error");
            DependencyService.Get<IPlatformSpecificInterface>().HideProgressDialog();
            DependencyService.Get<IPlatformSpecificInterface>().ShowConfirmDialog("Error", AppResources.ota_update_error, AppResources.ok_text, () => NavigateToStepTwo());
        }

        //downloading from AWS to local file
        private void BLEDevice_OnBLECheckFirmwareStart(object sender, BLECheckFirmwareStartEventArgs e)
        {
            // Spinner for the firmware check; either the failed or the complete handler closes it.
            _analyticsmanager.TrackEvent(EventCategory.Firmware, "Check", "Start");
            DependencyService.Get<IPlatformSpecificInterface>().ShowProgressDialog(showspinneronly: true, title: AppResources.ota_looking_for_update_text);
        }

        private void BLEDevice_OnBLECheckFirmwareFailed(object sender, BLECheckFirmwareFailedEventArgs e)
        {
            // Only logs and hides the spinner; no dialog or navigation follows a failed check.
            _analyticsmanager.TrackEvent(EventCategory.Firmware, "Check", "Failed");
            DependencyService.Get<IPlatformSpecificInterface>().HideProgressDialog();
        }

        /// <summary>
        /// A non-empty FirmwareFilename means an update is offered, and debug mode forces the
        /// offer. Update runs DownloadFirmware and skip goes to step two; with no update and no
        /// debug mode, navigation to step two happens at once.
        /// </summary>
        private async void BLEDevice_OnBLECheckFirmwareComplete(object sender, BLECheckFirmwareCompleteEventArgs e)
        {
            DependencyService.Get<IPlatformSpecificInterface>().HideProgressDialog();
            _analyticsmanager.TrackEvent(EventCategory.Firmware, "Check", "Completed");

            //this needs to accomodate a debug build
            if (_bledeviceservice.FirmwareFilename != String.Empty || isdebugmode)
            {
                // The analytics label joins the version and filename with a pipe, for example
                // "1.0|fw.bin".
                _analyticsmanager.TrackEvent(EventCategory.Firmware, "NeedUpdate", _bledeviceservice.FwVersion + "|" + _bledeviceservice.FirmwareFilename);
                DependencyService.Get<IPlatformSpecificInterface>().ShowConfirmDialog(
                    title: AppResources.ota_popup_title,
                    message: AppResources.ota_popup_text,
                    okbuttonText: AppResources.update_text,
                    cancelbuttonText: AppResources.skip_text,
                    okAction: () => DownloadFirmware(),
                    cancelAction: () => NavigateToStepTwo()
                );

            }
            else

                await NavigationService.NavigateToAsync<SelrinorSetupStep2ViewModel>();
        }


        /// <summary>
        /// Spinner for the AWS download; the failed or complete handler hides it.
        /// </summary>
        private void AWSS3_OnAWSDownloadStart(object sender, AWSDownloadStartEventArgs e)
        {
            _analyticsmanager.TrackEvent(EventCategory.Firmware, "Download", "Start");
            DependencyService.Get<IPlatformSpecificInterface>().ShowProgressDialog(showspinneronly: true, title: AppResources.ota_downloading_firmware_text);
        }


        /// <summary>
        /// A failed download ends like a transfer error: the user acknowledges and setup moves
        /// on to step two.
        /// </summary>
        private void AWSS3_OnAWSDownloadFailed(object sender, AWSDownloadFailedEventArgs e)
        {
            _analyticsmanager.TrackEvent(EventCategory.Firmware, "Download", "Failed");
            DependencyService.Get<IPlatformSpecificInterface>().HideProgressDialog();
            DependencyService.Get<IPlatformSpecificInterface>().ShowConfirmDialog("Error", AppResources.ota_update_error, AppResources.ok_text, () => NavigateToStepTwo());
        }

        /// <summary>
        /// Closes the download spinner, logs, then awaits bootloading the downloaded image on the
        /// device service; nothing else runs here after that call.
        /// </summary>
        private async void AWSS3_OnAWSDownloadComplete(object sender, AWSDownloadCompleteEventArgs e)
        {
            DependencyService.Get<IPlatformSpecificInterface>().HideProgressDialog();
            //file has been downloaded to local. Now update to device
            _analyticsmanager.TrackEvent(EventCategory.Firmware, "Download", "Completed");
            await _bledeviceservice.BootloadFirmware();
        }



        //This shows the processing dialog whenever the scanner has started to scan for BLE peripherals
        private void BLEScan_OnBLEScannerStatusChange(object sender, BLEScannerStatusChangeEventArgs e)
        {

            // Only the Scanning state is handled here. Other states leave any open dialog for the
            // found or not-found handlers to close.
            if (e.ScannerSetting == BLEScannerStatus.Scanning)
            {
                // Only the Scanning status opens the spinner; it is closed by the found,
                // silent-found or second not-found handler.
                DependencyService.Get<IPlatformSpecificInterface>().ShowProgressDialog(showspinneronly: true, title: AppResources.pairing_loading_text);
            }

        }

        /// <summary>
        /// On a simulator, this handler does nothing at all. On a device it reinitializes the
        /// service with the found device, hides any open dialog such as the rebooting spinner, and
        /// confirms success with a move to step two.
        /// </summary>
        private async void BLEScan_OnSELRINORHardwareFoundSilent(object sender, SELRINORHardwareFoundSilentEventArgs e)
        {

            //Its possible during firmware updates that the device was updated silently and is now in app mode. We just need to update the background
            if (!DependencyService.Get<IPlatformSpecificInterface>().CheckIfSimulator())
            {
                // Init must finish before the dialog is hidden and success is shown.
                await _bledeviceservice.Init(e.Device);
                //update firmware tag now
                DependencyService.Get<IPlatformSpecificInterface>().HideProgressDialog();

                DependencyService.Get<IPlatformSpecificInterface>().ShowConfirmDialog("Success", AppResources.ota_process_update_complete, AppResources.ok_text, () => NavigateToStepTwo());
            }
        }

        //found boot loader version so device is ready
        private async void BLEScan_OnSELRINORHardwareFound(object sender, SELRINORHardwareFoundEventArgs e)
        {

            // Init is skipped on a simulator, but the success dialog still follows, so the flow
            // can be walked without hardware.
            if (!DependencyService.Get<IPlatformSpecificInterface>().CheckIfSimulator())
            {
                await _bledeviceservice.Init(e.Device);
            }

            DependencyService.Get<IPlatformSpecificInterface>().HideProgressDialog();

            // Pressing OK starts the firmware check, whose start, failed and complete events lead
            // to the update prompt or to step two.
            DependencyService.Get<IPlatformSpecificInterface>().ShowConfirmDialog("Success", AppResources.successful_pairing_dialog_message, AppResources.ok_text, () => CheckForNewFirmware());


        }

        /// <summary>
        /// Async void wrapper so the update dialog's OK action can start the AWS download, whose
        /// events are handled above.
        /// </summary>
        private async void DownloadFirmware()
        {
            await _bledeviceservice.DownloadFirmware();
        }

        /// <summary>
        /// Common exit to step two used by the skip, error and success dialogs.
        /// </summary>
        private async void NavigateToStepTwo()
        {
            await NavigationService.NavigateToAsync<SelrinorSetupStep2ViewModel>();
        }

        private async void CheckForNewFirmware()
        {
            // Runs the firmware check inside Task.Run, so it runs on a thread-pool thread rather
            // than on the caller's.
            await Task.Run(async () => await _bledeviceservice.CheckForFirmwareUpdate());

        }

        /// <summary>
        /// The first not-found result retries once with a visible scan. A later one closes the
        /// spinner and offers start over, help or cancel; cancel has no action.
        /// </summary>
        private async void BLEScan_OnSELRINORHardwareNotFound(object sender, SELRINORHardwareNotFoundEventArgs e)
        {

            //possibly do silent fail
            if (e.IsFirstScan == true)
            {
                // The retry reports through the same events, so a second miss reaches the else
                // branch.
                await _blescanservice.StartScan(issilentscan: false);
            }
            else
            {
                DependencyService.Get<IPlatformSpecificInterface>().HideProgressDialog();

                //provide options to user
                ActionSheetConfig actionConfig = new ActionSheetConfig
                {
                    ActionConfigs = new List<ActionConfig>()
                                    {
                                        new ActionConfig{ Message=AppResources.start_over_text, ActionToTake = () => HandlePairButtonClicked() },
                                        new ActionConfig{ Message = AppResources.help_page, ActionToTake = () => ShowHelpPage() },
                                        new ActionConfig{ Message = AppResources.cancel_text}
                                    },
                    Title = AppResources.unable_to_pair
                };
                // Start over reruns HandlePairButtonClicked, including the permission check.
                DependencyService.Get<IPlatformSpecificInterface>().ShowActionSheet(actionConfig);
            }
        }

        /// <summary>
        /// The FAQ page receives the type name of the current main page as its navigation data.
        /// </summary>
        private async void ShowHelpPage()
        {
            _analyticsmanager.TrackEvent(EventCategory.Application, "FAQ", "PairFailDialog");
            //need to pass data to viewmodel, pass current xamarin viewmodel
            await NavigationService.NavigateToAsync<SelrinorFAQViewModel>(Xamarin.Forms.Application.Current.MainPage.GetType().ToString());
        }

        #endregion

        //device needs to have location turned on and gps or wifi enabled in order to allow ble scanning through plugin
        //Permission needs to be requested in ios for background scanning. On android, epermission is requested simply because we need access to location.
        private async void HandlePairButtonClicked()
        {
            // On a simulator, permission and scanning are skipped and success is shown straight
            // away, leading to step two.
            if (!DependencyService.Get<IPlatformSpecificInterface>().CheckIfSimulator())
            {
                // Permission is requested only when not already granted.
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.LocationWhenInUse);

                if (status != PermissionStatus.Granted)
                {
                    await CrossPermissions.Current.RequestPermissionsAsync(Permission.LocationWhenInUse);
                }

                // The status is read again after the request, and only this second reading decides
                // what happens next.
                status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.LocationWhenInUse);

                // Granted and Unknown show no warning. Any other status, such as Denied, shows the
                // warning. Only Granted goes on to scan.
                switch (status)
                {
                    case PermissionStatus.Granted:
                        //if already found device, starting scan will help device auto connect
                        break;
                    case PermissionStatus.Unknown:
                        break;
                    default:
                        DependencyService.Get<IPlatformSpecificInterface>().ShowConfirmDialog("Warning", "App will not work properly if you denied the permission", AppResources.ok_text, null);
                        break;
                }

                // Scans visibly as a new pairing; the found handler then shows the pairing success
                // dialog.
                if (status == PermissionStatus.Granted)
                {
                    await _blescanservice.StartScan(issilentscan: false, isnewpairing: true);
                    //pairing dialogbox should show up when matching SELRINOR device is found

                }
            }
            else
            {
                // Same success dialog as on hardware, but its OK goes straight to step two without
                // any firmware check.
                DependencyService.Get<IPlatformSpecificInterface>().ShowConfirmDialog("Success", AppResources.successful_pairing_dialog_message, AppResources.ok_text, () => NavigateToStepTwo());
            }
        }

        //this is to allow debug mode in the build on/off
        private async void NavIconClicked(object obj)
        {
            // The flag lives on this instance and is not reset by DeInitializeAsync.
            isdebugmode = !isdebugmode;

            // Shows, for example, "Debug Mode:True" for 3 seconds.
            DependencyService.Get<IPlatformSpecificInterface>().ShowToast("Debug Mode:" + isdebugmode.ToString(), TimeSpan.FromSeconds(3));
        }


        private async void BackArrowAsync(object obj)
        {
            // Back always goes to the safety carousel.
            await NavigationService.NavigateToAsync<SelrinorSafetyCarouselViewModel>();
        }



        /// <summary>
        /// Each read builds a new FormattedString of five size-16 spans, with the second and fourth
        /// set bold italic.
        /// </summary>
        public FormattedString WhenLEDGlowsText
        {
            get
            {
                FormattedString fs = new FormattedString();
                fs.Spans.Add(new Span { Text = AppResources.pair_whengreen1, FontSize = 16 });
                fs.Spans.Add(new Span { Text = AppResources.pair_whengreen2, FontAttributes = FontAttributes.Bold | FontAttributes.Italic, FontSize = 16 });
                fs.Spans.Add(new Span { Text = AppResources.pair_whengreen3, FontSize = 16 });
                fs.Spans.Add(new Span { Text = AppResources.pair_whengreen4, FontAttributes = FontAttributes.Bold | FontAttributes.Italic, FontSize = 16 });
                fs.Spans.Add(new Span { Text = AppResources.pair_whengreen5, FontSize = 16 });

                return fs;
            }
        }
        public override async Task InitializeAsync(Object navigationData)
        {
            // IsBusy stays true while the three images preload, then the handlers are attached.
            IsBusy = true;

            // Preloads the three compiled images one after another, each awaited before the next.
            await FFImageLoading.ImageService.Instance.LoadCompiledResource("dipswitchconfirm").PreloadAsync();
            await FFImageLoading.ImageService.Instance.LoadCompiledResource("realdipphoto").PreloadAsync();
            await FFImageLoading.ImageService.Instance.LoadCompiledResource("numberofdips").PreloadAsync();


            // Each subscription here has a matching removal in DeInitializeAsync; calling
            // InitializeAsync twice without it would attach each handler twice and double every
            // dialog.
            _blescanservice.OnSELRINORHardwareFound += BLEScan_OnSELRINORHardwareFound;
            _blescanservice.OnSELRINORHardwareFoundSilent += BLEScan_OnSELRINORHardwareFoundSilent;
            _blescanservice.OnBLEScannerStatusChange += BLEScan_OnBLEScannerStatusChange;
            _blescanservice.OnSELRINORHardwareNotFound += BLEScan_OnSELRINORHardwareNotFound;

            _awsservice.OnAWSDownloadComplete += AWSS3_OnAWSDownloadComplete;
            _awsservice.OnAWSDownloadStart += AWSS3_OnAWSDownloadStart;
            _awsservice.OnAWSDownloadFailed += AWSS3_OnAWSDownloadFailed;

            _bledeviceservice.OnBLECheckFirmwareStart += BLEDevice_OnBLECheckFirmwareStart;
            _bledeviceservice.OnBLECheckFirmwareFailed += BLEDevice_OnBLECheckFirmwareFailed;
            _bledeviceservice.OnBLECheckFirmwareComplete += BLEDevice_OnBLECheckFirmwareComplete;

            _bledeviceservice.OnOTAUImageTransferError += OTAU_OnOTAUImageTransferError;
            _bledeviceservice.OnOTAUImageTransferStart += OTAU_OnOTAUImageTransferStart;
            _bledeviceservice.OnOTAUImageTransferWarning += OTAU_OnOTAUImageTransferWarning;
            _bledeviceservice.OnOTAUImageTransferComplete += OTAU_OnOTAUImageTransferComplete;
            _bledeviceservice.OnOTAUImageTransferPercent += OTAU_OnOTAUImageTransferPercent;
            _bledeviceservice.OnOTAUImageVerifyComplete += OTAU_OnOTAUImageVerifyComplete;

            IsBusy = false;
        }

        /// <summary>
        /// Removes the same 16 handlers added in InitializeAsync; it leaves IsBusy and isdebugmode
        /// unchanged.
        /// </summary>
        public override async Task DeInitializeAsync()
        {
            _blescanservice.OnSELRINORHardwareFound -= BLEScan_OnSELRINORHardwareFound;
            _blescanservice.OnSELRINORHardwareFoundSilent -= BLEScan_OnSELRINORHardwareFoundSilent;
            _blescanservice.OnBLEScannerStatusChange -= BLEScan_OnBLEScannerStatusChange;
            _blescanservice.OnSELRINORHardwareNotFound -= BLEScan_OnSELRINORHardwareNotFound;

            _awsservice.OnAWSDownloadComplete -= AWSS3_OnAWSDownloadComplete;
            _awsservice.OnAWSDownloadStart -= AWSS3_OnAWSDownloadStart;
            _awsservice.OnAWSDownloadFailed -= AWSS3_OnAWSDownloadFailed;

            _bledeviceservice.OnBLECheckFirmwareStart -= BLEDevice_OnBLECheckFirmwareStart;
            _bledeviceservice.OnBLECheckFirmwareFailed -= BLEDevice_OnBLECheckFirmwareFailed;
            _bledeviceservice.OnBLECheckFirmwareComplete -= BLEDevice_OnBLECheckFirmwareComplete;

            _bledeviceservice.OnOTAUImageTransferError -= OTAU_OnOTAUImageTransferError;
            _bledeviceservice.OnOTAUImageTransferStart -= OTAU_OnOTAUImageTransferStart;
            _bledeviceservice.OnOTAUImageTransferWarning -= OTAU_OnOTAUImageTransferWarning;
            _bledeviceservice.OnOTAUImageTransferComplete -= OTAU_OnOTAUImageTransferComplete;
            _bledeviceservice.OnOTAUImageTransferPercent -= OTAU_OnOTAUImageTransferPercent;
            _bledeviceservice.OnOTAUImageVerifyComplete -= OTAU_OnOTAUImageVerifyComplete;
        }

    }

}
