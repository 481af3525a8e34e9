/*
 * Each test drives the started app with launcher lines through AppDriver and then checks three
 * records: the dialogs and pages shown, the lines printed since a Host.Mark, and the accessory's
 * own log in SimulatedPeripheral.Received. The constructor saves and clears the environment
 * settings listed in Settings, names the simulated device and resets the accessory. Dispose undoes
 * all of this and also deletes the bucket keys the test seeded and any downloaded image. The
 * firmware keys Seed puts in the bucket decide whether pairing leads straight to step 2 or to the
 * update offer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using AndroidHUD;
using Plugin.BLE.Simulation;
using Selrinor.Clients.Core.DataServices.Base;
using Selrinor.Clients.Core.Enums;
using Selrinor.Clients.Core.Helpers;
using Selrinor.Clients.Core.Services;
using Selrinor.Clients.Core.ViewModels.Base;
using Selrinor.Clients.Core.ViewModels.SELRINOR;
using Selrinor.Clients.Core.Views;
using Selrinor.Launcher;
using Xamarin.Forms;
using Xunit;

namespace Selrinor.Tests
{
    /// <summary>
    /// Pairing, firmware update, DIP write and the device's services, driven as the launcher
    /// drives the app, against the simulated accessory and s3rver.
    /// </summary>
    [Collection("App")]
    public class DeviceJobTests : IDisposable
    {
        /// <summary>
        /// Carries the version the simulated device reports (version 01 00 00 is read from fef4),
        /// so pairing offers no update. NewerFile is one step higher in its last field, which
        /// brings up the offer.
        /// </summary>
        const string UpToDateFile = "selrinor_01_00_00.bin";
        const string NewerFile = "selrinor_01_00_01.bin";

        // The settings these tests change; each test gets them as below and the earlier values back.
        static readonly string[] Settings = { "SELRINOR_BLE_DEVICE", "SELRINOR_BLE_FIRMWARE", "SELRINOR_BLE_OTA_STATUS", "SELRINOR_PERMISSION", "SELRINOR_PICK_PHOTO", "SELRINOR_BLUETOOTH" };

        /// <summary>
        /// Field initializers run before the constructor body, so these are the values from before
        /// the constructor clears them, and Dispose puts them back.
        /// </summary>
        readonly Dictionary<string, string> _settings = Settings.ToDictionary(s => s, Environment.GetEnvironmentVariable);
        /// <summary>
        /// Every key passed to Seed is listed here and deleted on Dispose. A newer firmware key
        /// left in the bucket would otherwise bring up the update offer in later tests.
        /// </summary>
        readonly List<string> _seeded = new List<string>();

        public DeviceJobTests()
        {
            AppDriver.Start();
            foreach (var setting in Settings)
                Environment.SetEnvironmentVariable(setting, null);
            // Gives the pairing scan a device to find. The not-found test removes it again so that
            // scans find nothing.
            Environment.SetEnvironmentVariable("SELRINOR_BLE_DEVICE", "Reflection 1A2B");
            // Blocks until the reset is done. The test that asserts Received is empty relies on
            // this reset leaving a fresh log.
            Task.Run(SimulatedPeripheral.Reset).Wait();
        }

        public void Dispose()
        {
            foreach (var key in _seeded)
                TestEnvironment.DeleteFile(key);
            foreach (var setting in _settings)
                Environment.SetEnvironmentVariable(setting.Key, setting.Value);
            // A test may leave the accessory switched off or a downloaded image behind.
            Task.Run(SimulatedPeripheral.SwitchOn).Wait();
            // The update test downloads the image to this file in the personal folder, and the
            // failed-download test turns the same path into a folder until its finally block runs.
            var image = PersonalFile("arqfirmware.bin");
            if (File.Exists(image))
                File.Delete(image);
        }

        static string T(string key)
        {
            return AppDriver.Text(key);
        }

        static string PersonalFile(string name)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), name);
        }

        /// <summary>
        /// A firmware image of 400 blocks of 16 bytes.
        /// </summary>
        static byte[] Image()
        {
            // 400 × 16 = 6400 bytes with the values 0 to 250 repeating. These are the counts the
            // accessory reports after a full transfer.
            return Enumerable.Range(0, 400 * 16).Select(i => (byte)(i % 251)).ToArray();
        }

        void Seed(string key, byte[] content = null)
        {
            TestEnvironment.PutFile(key, content ?? Image());
            _seeded.Add(key);
        }

        /// <summary>
        /// Pairing page -> pair -> OK on the pairing dialog, which starts the firmware check.
        /// </summary>
        static void Pair()
        {
            AppDriver.Show<SelrinorMainPairingViewModel>();
            AppDriver.Run("tap PairButtonClicked");
            AppDriver.WaitForDialog(T("successful_pairing_dialog_message"));
            // "yes" answers the dialog's positive button, OK here.
            AppDriver.Run("yes");
        }

        void PairToStep2()
        {
            // Up-to-date firmware means no offer appears, so pairing continues straight to the
            // step 2 page.
            Seed(UpToDateFile);
            Pair();
            AppDriver.WaitForPage("SelrinorSetupStep2Page");
        }

        static AlertDialog WaitForSheet(int timeoutMs)
        {
            // A plain alert has no Items, so waiting for Items to be non-null tells an action
            // sheet apart from a message dialog.
            Assert.True(Host.WaitFor(() => AlertDialog.Current?.Items != null, timeoutMs), "expected an action sheet, open: " + AlertDialog.Current);
            return AlertDialog.Current;
        }

        static bool ProgressShowing
        {
            // The progress HUD is read on the main thread through Host.OnMain.
            get { return Host.OnMain(() => AndHUD.Shared.CurrentDialog?.IsShowing == true); }
        }

        static void ShowDips(int positions, int count)
        {
            Host.OnMain(() =>
            {
                var profiles = ViewModelLocator.Instance.Resolve<ISelrinorProfileService>();
                // The stored profile's layout is changed before the page is shown, so the DIP page
                // builds its grid from the new positions (switch kind) and count.
                var layout = profiles.GetInitializedSelrinorProfile();
                layout.DipPositions = positions;
                layout.DipSwitchCount = count;
                profiles.UpdateSelrinorProfile(layout);
            });
            AppDriver.Show<SelrinorSetupStep3DipsViewModel>();
        }

        static int DialogsSince(int mark, string message)
        {
            // Counts printed "[dialog] " lines rather than looking at the open dialog, so a second
            // copy of the same dialog would show up as 2.
            return Host.LinesSince(mark).Count(l => l.StartsWith("[dialog] ") && l.Contains(message));
        }

        [Fact]
        public void PairsWithUpToDateDeviceAndGoesToStep2()
        {
            Seed(UpToDateFile);
            AppDriver.Show<SelrinorMainPairingViewModel>();
            // Taken before the tap, so only lines printed from here on are looked at.
            var mark = Host.Mark();

            AppDriver.Run("tap PairButtonClicked");
            var dialog = AppDriver.WaitForDialog(T("successful_pairing_dialog_message"));
            Assert.Equal(T("ok_text"), dialog.PositiveText);
            // Progress was shown during pairing and had closed by the time the success dialog
            // opened.
            Assert.True(AppDriver.Printed(mark, "[progress] " + T("pairing_loading_text")));
            Assert.False(ProgressShowing);
            Assert.Contains("[device] fef8 <- connect 01", SimulatedPeripheral.Received);

            AppDriver.Run("yes");
            AppDriver.WaitForPage("SelrinorSetupStep2Page");
            Assert.Contains("[device] fef4 -> version 01 00 00", SimulatedPeripheral.Received);
            // Equal versions mean the offer title is never printed.
            Assert.False(AppDriver.Printed(mark, T("ota_popup_title")));
        }

        [Fact]
        public void ScanOnEmulatorReportsScanningWithoutAnAdapter()
        {
            var statuses = new List<int>();
            ScreenSteps.With("SELRINOR_FINGERPRINT", "generic/sdk_phone_x86", () =>
            {
                IBLEScanService scanner = new BLEScanService(ViewModelLocator.Instance.Resolve<IBLEDeviceService>(), ViewModelLocator.Instance.Resolve<IAnalyticsManager>());
                scanner.OnBLEScannerStatusChange += (sender, e) => statuses.Add(e.ScannerSetting);
                scanner.StartScan(issilentscan: false).Wait();
                scanner.StartScan(issilentscan: true).Wait();
            });
            // The non-silent scan reports Scanning exactly once. The silent scan adds no status,
            // so the list holds one entry.
            Assert.Equal(new[] { BLEScannerStatus.Scanning }, statuses);
        }

        [Fact]
        public void RefusedLocationPermissionWarnsAndDoesNotScan()
        {
            // Makes the permission stub answer Denied, both before and after the request.
            Environment.SetEnvironmentVariable("SELRINOR_PERMISSION", "deny");
            AppDriver.Show<SelrinorMainPairingViewModel>();
            var mark = Host.Mark();

            AppDriver.Run("tap PairButtonClicked");
            Assert.Equal("Warning", AppDriver.WaitForDialog("denied the permission").Title);
            AppDriver.Run("yes");

            // Gives a scan that should not start time to show itself. Received is empty only
            // because the reset cleared the log and nothing connected.
            Thread.Sleep(500);
            Assert.False(AppDriver.Printed(mark, T("pairing_loading_text")));
            Assert.Empty(SimulatedPeripheral.Received);
            Assert.IsType<Selrinor.Clients.Core.Pages.SELRINOR.SelrinorMainPairingPage>(Host.CurrentPage);
        }

        [Fact]
        public void NotFoundRetriesOnceThenOffersStartOverAndHelp()
        {
            // With no device name set, the scan finds nothing.
            Environment.SetEnvironmentVariable("SELRINOR_BLE_DEVICE", null);
            AppDriver.Show<SelrinorMainPairingViewModel>();

            AppDriver.Run("tap PairButtonClicked");
            // The first 15 s scan times out and is retried: still searching after 20 s.
            Assert.False(Host.WaitFor(() => AlertDialog.Current != null, 20000));
            Assert.True(ProgressShowing);
            // The second 15 s scan ends within the next 15 s and the sheet replaces the progress
            // HUD.
            var sheet = WaitForSheet(15000);
            Assert.Equal(T("unable_to_pair"), sheet.Title);
            // The order sets the pick indices used below: 0 is start over, 1 is help, 2 is cancel.
            Assert.Equal(new[] { T("start_over_text"), T("help_page"), T("cancel_text") }, sheet.Items);
            Assert.False(ProgressShowing);

            // Start over searches again (twice), then offers the sheet again.
            var mark = Host.Mark();
            AppDriver.Run("pick 0");
            Assert.True(Host.WaitFor(() => AppDriver.Printed(mark, "[progress] " + T("pairing_loading_text")), 2000));
            // 35 s allows for two further 15 s scans before the sheet returns.
            WaitForSheet(35000);

            AppDriver.Run("pick 1");
            AppDriver.WaitForPage("SelrinorFAQPage");
            // The back arrow on the FAQ page returns to the pairing page it was opened from.
            AppDriver.Run("tap BackArrowTapped");
            AppDriver.WaitForPage("SelrinorMainPairingPage");
        }

        [Fact]
        public void NewerFirmwareCanBeSkippedOrUpdatedOverTheAir()
        {
            var image = Image();
            Seed(UpToDateFile);
            Seed(NewerFile, image);

            Pair();
            var offer = AppDriver.WaitForDialog(T("ota_popup_title"));
            Assert.Equal(T("update_text"), offer.PositiveText);
            Assert.Equal(T("skip_text"), offer.NegativeText);
            // "no" answers the negative button, Skip, and the app moves on to step 2 without
            // updating.
            AppDriver.Run("no");
            AppDriver.WaitForPage("SelrinorSetupStep2Page");

            // Pairing again brings the offer back, since the newer key is still in the bucket.
            Pair();
            AppDriver.WaitForDialog(T("ota_popup_title"));
            var mark = Host.Mark();
            AppDriver.Run("yes");
            // The longer timeout covers downloading the image and sending all 400 blocks.
            var done = AppDriver.WaitForDialog(T("ota_process_update_complete"), 45000);
            Assert.Equal("Success", done.Title);
            Assert.False(ProgressShowing);

            // The downloaded file must be byte for byte the seeded NewerFile content.
            Assert.Equal(image, File.ReadAllBytes(PersonalFile("arqfirmware.bin")));
            foreach (var shown in new[] { T("ota_downloading_firmware_text"), "0%", "50%", "100%", T("ota_verifying_message"), T("ota_rebooting_message") })
                Assert.True(AppDriver.Printed(mark, "[progress] " + shown), "no progress " + shown);
            // 6400 bytes ÷ 16 bytes per block = 400 blocks.
            Assert.Equal(400, SimulatedPeripheral.BlocksReceived);
            var received = SimulatedPeripheral.Received;
            Assert.Contains("[device] fef3 <- transfer complete: 400 blocks (6400 bytes) received -> status 00", received);
            Assert.Contains("[device] restarted, advertising again", received);
            // Found again by the silent scan and connected anew.
            Assert.Contains("[device] fef8 <- connect 01", received.SkipWhile(l => !l.Contains("restarting")));

            AppDriver.Run("yes");
            AppDriver.WaitForPage("SelrinorSetupStep2Page");
        }

        [Fact]
        public void DeviceRefusingTheUpgradeShowsErrorThenStep2()
        {
            // The status is written as two hex digits, the form the device log shows after
            // "status".
            Environment.SetEnvironmentVariable("SELRINOR_BLE_OTA_STATUS", ((int)CgiOtaResponseStatus.INVALID_REQUEST).ToString("X2"));
            Seed(NewerFile);

            Pair();
            AppDriver.WaitForDialog(T("ota_popup_title"));
            AppDriver.Run("yes");
            var error = AppDriver.WaitForDialog(T("ota_update_error"));
            Assert.Equal("Error", error.Title);
            Assert.False(ProgressShowing);
            Assert.Contains(SimulatedPeripheral.Received, l => l.StartsWith("[device] fef3 <- upgrade request") && l.EndsWith("-> status 01"));
            // The refusal comes before any block is sent.
            Assert.Equal(0, SimulatedPeripheral.BlocksReceived);

            AppDriver.Run("yes");
            AppDriver.WaitForPage("SelrinorSetupStep2Page");
        }

        [Fact]
        public void FailedDownloadShowsErrorThenStep2()
        {
            Seed(NewerFile);
            // The download cannot be written: a folder takes the file's place.
            var target = PersonalFile("arqfirmware.bin");
            File.Delete(target);
            // Deleting the file first, then making a folder with its name, makes the download's
            // write fail.
            Directory.CreateDirectory(target);
            try
            {
                Pair();
                AppDriver.WaitForDialog(T("ota_popup_title"));
                var mark = Host.Mark();
                AppDriver.Run("yes");
                var error = AppDriver.WaitForDialog(T("ota_update_error"), 30000);
                Assert.Equal("Error", error.Title);
                Assert.True(AppDriver.Printed(mark, "[progress] " + T("ota_downloading_firmware_text")));
                Assert.False(ProgressShowing);
                // The failure happens before the accessory is asked to upgrade.
                Assert.DoesNotContain(SimulatedPeripheral.Received, l => l.Contains("upgrade request"));

                AppDriver.Run("yes");
                AppDriver.WaitForPage("SelrinorSetupStep2Page");
                // A single error dialog shows the failure is reported once.
                Assert.Equal(1, DialogsSince(mark, T("ota_update_error")));
            }
            finally
            {
                // Deletes the folder with its contents so later tests can write the image file
                // again.
                Directory.Delete(target, true);
            }
        }

        [Fact]
        public void DipLayoutsAreWrittenToTheDeviceWithOneDialogEach()
        {
            PairToStep2();

            ShowDips(3, 7);
            // A 3-position layout of 7 builds 7 three-position switch views.
            Assert.Equal(7, Host.OnMain(() => ((SelrinorSetupStep3DipsViewModel)Host.CurrentPage.BindingContext).ControlDipsGrid.Children.OfType<ThreePositionSwitchView>().Count()));
            AppDriver.Run("tap BackArrowTapped");
            AppDriver.WaitForPage("SelrinorSetupStep3Page");
            // The page is shown a second time before the taps. The dialog count below then shows
            // that a repeat visit still yields one dialog for each write.
            ShowDips(3, 7);
            var mark = Host.Mark();
            AppDriver.Run("tap ThreeButtonDIPPos1 @1", "tap ThreeButtonDIPPos2 @3", "tap NextCommand");
            AppDriver.WaitForDialog(T("programming_successful_message"));
            Assert.True(AppDriver.Printed(mark, "[progress] " + T("programming_loading_text")));
            // After 13 02 comes the count 07, then one byte per switch. An untouched
            // three-position switch is 80, Pos1 is 81 and Pos2 is 82, so the first switch is 81
            // and the third is 82. In decimal these are 128, 129 and 130, as stored below.
            Assert.Contains("[device] fff1 <- 13 02 07 81 80 82 80 80 80 80", SimulatedPeripheral.Received);
            var stored = Host.OnMain(() => ViewModelLocator.Instance.Resolve<ISelrinorProfileService>().GetSelrinorProfile().DipSwitches.Select(s => s.SwitchValue).ToList());
            Assert.Equal(new[] { 129, 128, 130, 128, 128, 128, 128 }, stored);
            AppDriver.Run("yes");
            AppDriver.WaitForPage("SelrinorSetupStep4Page");
            Assert.Equal(1, DialogsSince(mark, T("programming_successful_message")));

            ShowDips(2, 8);
            // A 2-position layout of 8 builds 8 two-position switch views. The count byte below is
            // 08.
            Assert.Equal(8, Host.OnMain(() => ((SelrinorSetupStep3DipsViewModel)Host.CurrentPage.BindingContext).ControlDipsGrid.Children.OfType<TwoPositionSwitchView>().Count()));
            mark = Host.Mark();
            AppDriver.Run("tap TwoButtonDIPPos1 @2", "tap TwoButtonDIPPos0 @4", "tap NextCommand");
            AppDriver.WaitForDialog(T("programming_successful_message"));
            Assert.Contains("[device] fff1 <- 13 02 08 00 01 00 01 00 00 00 00", SimulatedPeripheral.Received);
            AppDriver.Run("yes");
            AppDriver.WaitForPage("SelrinorSetupStep4Page");
            Assert.Equal(1, DialogsSince(mark, T("programming_successful_message")));
        }

        [Fact]
        public void DipWriteToSwitchedOffDeviceScansAgainThenWrites()
        {
            PairToStep2();
            ShowDips(2, 8);
            // The accessory is switched off after the tap but before Next, so the write finds it
            // gone.
            AppDriver.Run("tap TwoButtonDIPPos1 @1", "device off", "tap NextCommand");

            Assert.Equal("Not Connected", AppDriver.WaitForDialog(T("programming_nolonger_paried")).Title);
            // Nothing reached the DIP characteristic while the device was away.
            Assert.DoesNotContain(SimulatedPeripheral.Received, l => l.Contains("fff1"));
            // Once the device is back, confirming the dialog scans and pairs again. The OK on the
            // pairing dialog then lets the pending write go ahead.
            AppDriver.Run("device on", "yes");
            AppDriver.WaitForDialog(T("successful_pairing_dialog_message"));
            AppDriver.Run("yes");
            AppDriver.WaitForDialog(T("programming_successful_message"));
            // The switch tapped before the disconnect is still in the written layout.
            Assert.Contains("[device] fff1 <- 13 02 08 01 00 00 00 00 00 00 00", SimulatedPeripheral.Received);
            AppDriver.Run("yes");
            AppDriver.WaitForPage("SelrinorSetupStep4Page");
        }

        [Fact]
        public void FaqShowsConnectedDeviceFirmwareVersion()
        {
            // Each hex field is shown without leading zeros, so "02.0A.03" becomes "2.A.3".
            Environment.SetEnvironmentVariable("SELRINOR_BLE_FIRMWARE", "02.0A.03");
            PairToStep2();

            string FirmwareLine()
            {
                // The page is shown anew on each call, so the label is built from the connection
                // state of that moment.
                AppDriver.Show<SelrinorFAQViewModel>("Selrinor.Clients.Core.Pages.SELRINOR.SelrinorSetupStep2Page");
                return Host.OnMain(() => Host.CurrentPage.FindByName<Label>("FirmwareVersion").Text);
            }

            Assert.Equal("Firmware Version: 2.A.3", FirmwareLine());
            AppDriver.Run("device off");
            // Once the accessory is off, the label shows no version.
            Assert.Equal("Firmware Version: Not Connected!", FirmwareLine());
        }

        [Fact]
        public async Task WriteDisconnectByteWritesBEToFef7()
        {
            PairToStep2();
            await ViewModelLocator.Instance.Resolve<IBLEDeviceService>().WriteDisconnectByte();
            // The byte BE is written to fef7.
            Assert.Contains("[device] fef7 <- disconnect BE", SimulatedPeripheral.Received);
        }

        [Fact]
        public async Task PickImageAsBase64StringGivesPhotoOrNullWhenCancelled()
        {
            var photo = Path.Combine(TestEnvironment.Home, "picked.jpg");
            // The byte cast wraps, so the 300 bytes run 0 to 255 and then 0 to 43.
            var bytes = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(photo, bytes);
            var picker = new MediaPickerService();

            Environment.SetEnvironmentVariable("SELRINOR_PICK_PHOTO", photo);
            // The media stub hands back the named file, and the service returns its contents as
            // Base64.
            Assert.Equal(Convert.ToBase64String(bytes), await picker.PickImageAsBase64String());
            Environment.SetEnvironmentVariable("SELRINOR_PICK_PHOTO", null);
            // With no photo named, the stub reports a cancel (null), and the service returns null
            // too.
            Assert.Null(await picker.PickImageAsBase64String());
        }
    }
}
