/*
 * Drives the running Android app through its screens and platform services. It checks the log
 * lines from Host.LinesSince, native dialogs and AndHUD state. Each check takes a mark first and
 * then keeps only later lines with a given prefix, so earlier output does not count. Several reads
 * of UI state go through Host.OnMain, and dialogs that appear later are waited for with
 * WaitForDialog or Host.WaitFor. The platform service comes from the Xamarin.Forms
 * DependencyService after the app has started.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using AndroidHUD;
using Selrinor.Clients.Core.Helpers;
using Selrinor.Clients.Core.Models;
using Selrinor.Clients.Core.Pages;
using Selrinor.Clients.Core.Services;
using Selrinor.Clients.Core.ViewModels.Base;
using Selrinor.Clients.Core.ViewModels.SELRINOR;
using Selrinor.Launcher;
using Xamarin.Forms;
using Xunit;

namespace Selrinor.Tests
{
    [Collection("App")]
    public class ScreenDroidTests
    {
        readonly IPlatformSpecificInterface _platform;

        public ScreenDroidTests()
        {
            AppDriver.Start();
            _platform = DependencyService.Get<IPlatformSpecificInterface>();
        }

        [Fact]
        public void DipAndPhotoPagesTurnLandscapeOtherPagesPortrait()
        {
            AppDriver.Show<SelrinorSetupStep2bViewModel>();
            ScreenSteps.Tap("ButtonPosCommand2", "SelrinorSetupStep3Page");
            // The mark follows the step 3 page, so only opening the dips page counts: exactly one
            // Landscape line.
            var mark = Host.Mark();
            ScreenSteps.Tap("8", "SelrinorSetupStep3DipsPage");
            Assert.Equal(new[] { "[activity] orientation Landscape" }, Host.LinesSince(mark).Where(l => l.StartsWith("[activity] orientation")));

            mark = Host.Mark();
            AppDriver.Show<SelrinorSetupStep2ViewModel>();
            ScreenSteps.Tap("ExpandTapped", "PinchZoomImagePage");
            // Showing step 2 logs Portrait before the zoom page turns Landscape, so both lines
            // appear in that order.
            Assert.Equal(new[] { "[activity] orientation Portrait", "[activity] orientation Landscape" }, Host.LinesSince(mark).Where(l => l.StartsWith("[activity] orientation")));

            mark = Host.Mark();
            ScreenSteps.Tap("BackArrowTapped", "SelrinorSetupStep2Page");
            // Going back to step 2 gives a single Portrait line.
            Assert.Equal(new[] { "[activity] orientation Portrait" }, Host.LinesSince(mark).Where(l => l.StartsWith("[activity] orientation")));
        }

        [Fact]
        public void ButtonsWithNotAllCapsEffectLoseAllCaps()
        {
            var mark = Host.Mark();
            AppDriver.Show<SelrinorSetupStep2bViewModel>();
            // Only the two position buttons of step 2b log a button line, each with its resource
            // text and all-caps False, in that order.
            Assert.Equal(new[] { "two_position_button_text", "three_position_button_text" }.Select(key => "[button] " + ScreenSteps.R(key) + " all-caps False"),
                Host.LinesSince(mark).Where(l => l.StartsWith("[button] ")));

            // The count buttons of step 3 carry no effect and keep the platform's all-caps.
            mark = Host.Mark();
            ScreenSteps.Tap("ButtonPosCommand2", "SelrinorSetupStep3Page");
            Assert.DoesNotContain(Host.LinesSince(mark), l => l.StartsWith("[button] "));
        }

        [Fact]
        public void ConfirmDialogsAndActionSheetsRunTheChosenAction()
        {
            AppDriver.Show<SelrinorSetupStep4ViewModel>();
            var ran = new List<string>();

            _platform.ShowConfirmDialog("One", "one button", "OK", () => ran.Add("ok"));
            var dialog = AppDriver.WaitForDialog("one button");
            // A one-button dialog has no negative button, so NegativeText is null.
            Assert.Equal(("One", "OK", (string)null), (dialog.Title, dialog.PositiveText, dialog.NegativeText));
            AppDriver.Run("yes");

            _platform.ShowConfirmDialog("Two", "two buttons", "Yes", "No", () => ran.Add("yes"), () => ran.Add("no"));
            dialog = AppDriver.WaitForDialog("two buttons");
            Assert.Equal(("Yes", "No"), (dialog.PositiveText, dialog.NegativeText));
            AppDriver.Run("no");

            // An empty positive text leaves no positive button. Pressing Cancel with a null action
            // adds nothing, so "never" must not appear.
            _platform.ShowConfirmDialog("Empty", "no positive button", "", "Cancel", () => ran.Add("never"), null);
            dialog = AppDriver.WaitForDialog("no positive button");
            Assert.Equal(((string)null, "Cancel"), (dialog.PositiveText, dialog.NegativeText));
            AppDriver.Run("no");

            // Each lambda captures its own Select parameter i, so the action of row 1 adds "row1".
            _platform.ShowActionSheet(new ActionSheetConfig
            {
                Title = "Sheet",
                ActionConfigs = Enumerable.Range(0, 3).Select(i => new ActionConfig { Message = "row" + i, ActionToTake = () => ran.Add("row" + i) }).ToList()
            });
            Assert.True(Host.WaitFor(() => AlertDialog.Current?.Title == "Sheet"));
            Assert.Equal(new[] { "row0", "row1", "row2" }, AlertDialog.Current.Items);
            AppDriver.Run("pick 1");

            // Picking a row closes the sheet, and the list must then hold exactly the chosen
            // actions in order: OK, No, the second row.
            Assert.True(Host.WaitFor(() => AlertDialog.Current == null));
            Assert.Equal(new[] { "ok", "no", "row1" }, Host.OnMain(() => ran.ToArray()));
        }

        [Fact]
        public void ProgressAndToastsGoThroughAndHud()
        {
            AppDriver.Show<SelrinorSetupStep4ViewModel>();
            var mark = Host.Mark();
            _platform.ShowProgressDialog(true, "Working");
            // Showing with true gives Progress -1 while the dialog is visible.
            Assert.Equal(("Working", -1, true), Host.OnMain(() => (AndHUD.Shared.CurrentDialog.Text, AndHUD.Shared.CurrentDialog.Progress, AndHUD.Shared.CurrentDialog.IsShowing)));
            _platform.UpdateProgressDialog("42%", 42.9f);
            // The float 42.9 becomes 42, truncated rather than rounded, both in AndHUD and in the
            // logged line.
            Assert.Equal(("42%", 42), Host.OnMain(() => (AndHUD.Shared.CurrentDialog.Text, AndHUD.Shared.CurrentDialog.Progress)));
            _platform.HideProgressDialog();
            Assert.False(AndHUD.Shared.CurrentDialog.IsShowing);
            _platform.ShowToast("Hello", TimeSpan.FromSeconds(1));

            // The log order must match the call order, with the toast last.
            Assert.Equal(new[] { "[progress] Working -1", "[progress] 42% 42", "[progress] hidden", "[toast] Hello" },
                Host.LinesSince(mark).Where(l => l.StartsWith("[progress] ") || l.StartsWith("[toast] ")));
        }

        [Fact]
        public void VersionNameAndPersonalFilesAreRead()
        {
            Assert.Equal(ScreenSteps.ManifestVersionName(), _platform.GetVersionNumber());

            // A fresh GUID name keeps the test file from clashing with any existing file in the
            // Personal folder.
            var name = "screen-droid-" + Guid.NewGuid().ToString("N") + ".bin";
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), name);
            File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
            try
            {
                Assert.Equal(new byte[] { 1, 2, 3 }, _platform.LoadFileAsBytes(name));
            }
            finally
            {
                File.Delete(path);
            }
            // After the delete the same name gives null rather than an exception.
            Assert.Null(_platform.LoadFileAsBytes(name));
        }

        [Fact]
        public void AnalyticsHitsAreSentAtOnce()
        {
            var analytics = ViewModelLocator.Instance.Resolve<IAnalyticsManager>();
            var mark = Host.Mark();
            analytics.TrackScreen(ScreenName.Main);
            analytics.TrackEvent(EventCategory.DIP, "ScreenTest", "label");
            // No wait is used, so both hits must be logged by the time the calls return.
            Assert.Equal(new[] { "[analytics] screen Main", "[analytics] event DIP/ScreenTest/label" }, Host.LinesSince(mark).Where(l => l.StartsWith("[analytics] ")));
        }

        [Fact]
        public void MainTabbedPageOpensFromXaml()
        {
            // The page is built on the main thread; each child must be a ContentPage whose content
            // is a Label, or the casts throw.
            var tabs = Host.OnMain(() => new MainTabbedPage().Children.Select(tab => (tab.Title, ((Label)((ContentPage)tab).Content).Text)).ToList());
            Assert.Equal(new[] { (ScreenSteps.R("welcome_title"), ScreenSteps.R("welcome_beforewebegin")), (ScreenSteps.R("help_text"), ScreenSteps.R("faq_title")) }, tabs);
        }

        [Fact]
        public void TranslateGivesResourceTextOrTheKey()
        {
            Assert.Equal(ScreenSteps.R("next_button_text"), new TranslateExtension { Text = "next_button_text" }.ProvideValue(null));
            // A key with no resource comes back unchanged; ProvideValue gets a null service
            // provider in both cases.
            Assert.Equal("no_such_key", new TranslateExtension { Text = "no_such_key" }.ProvideValue(null));
        }
    }
}
