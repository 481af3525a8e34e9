/*
 * Drives the app page by page through its setup flow, checking what each page shows and where each
 * tap leads. ScreenSteps holds the shared steps: sending a tap command and waiting for the named
 * page, walking a page's logical element tree, reading controls on the main thread through
 * Host.OnMain, and changing an environment variable only for the length of a body. Each
 * ScreenJobTests case opens one page directly with AppDriver.Show, taps through its controls, and
 * compares page names, dialog texts, log lines and stored profile values. Expected texts come from
 * the resources through R. The class is in the xUnit "App" collection, so its tests never run in
 * parallel with the other classes of that collection, which share the same process environment.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml.Linq;
using Selrinor.Clients.Core;
using Selrinor.Clients.Core.DataServices.Base;
using Selrinor.Clients.Core.Helpers;
using Selrinor.Clients.Core.Models;
using Selrinor.Clients.Core.Services;
using Selrinor.Clients.Core.ViewModels;
using Selrinor.Clients.Core.ViewModels.Base;
using Selrinor.Clients.Core.ViewModels.SELRINOR;
using Selrinor.Clients.Droid.Helpers;
using Selrinor.Launcher;
using Xamarin.Forms;
using Xunit;
using Application = Xamarin.Forms.Application;

namespace Selrinor.Tests
{
    /// <summary>
    /// Steps shared by the Screen* test classes.
    /// </summary>
    internal static class ScreenSteps
    {
        /// <summary>
        /// A text of AppResources.resx.
        /// </summary>
        public static string R(string key)
        {
            // Looks expected texts up by resource key, so the assertions compare against whatever
            // the resources hold rather than against literal strings.
            return AppDriver.Text(key);
        }

        /// <summary>
        /// Sends the tap command for the named control, then blocks until the page with the given
        /// type name shows. Because of the wait, the next step never acts on the page being left.
        /// </summary>
        public static void Tap(string name, string expectedPage)
        {
            AppDriver.Run("tap " + name);
            AppDriver.WaitForPage(expectedPage);
        }

        /// <summary>
        /// Walks the tree depth first in pre-order: the root, then each child's whole subtree
        /// before the next sibling, so elements come out in layout order. It yields lazily, and its
        /// callers here enumerate it inside Host.OnMain.
        /// </summary>
        public static IEnumerable<Element> Tree(Element root)
        {
            yield return root;
            // The cast reaches LogicalChildren through the IElementController interface, which
            // Element implements.
            foreach (var child in ((IElementController)root).LogicalChildren)
            {
                // The recursion keeps pre-order: everything under one child is yielded before its
                // next sibling is started.
                foreach (var descendant in Tree(child))
                    yield return descendant;
            }
        }

        /// <summary>
        /// The elements of type T on the page showing, in page order.
        /// </summary>
        public static List<T> OnPage<T>() where T : Element
        {
            // Both the walk and ToList run on the main thread, so the list is complete before the
            // test thread gets it.
            return Host.OnMain(() => Tree(Host.CurrentPage).OfType<T>().ToList());
        }

        public static string ImageFile(Image image)
        {
            // Gives null when the image has no source or its source is not a file source, such as
            // a stream or URI source.
            return Host.OnMain(() => (image.Source as FileImageSource)?.File);
        }

        /// <summary>
        /// On the web page: it shows the URI, and its back arrow leads to the page given.
        /// </summary>
        public static void WebPageBackTo(string uri, string callingPage)
        {
            AppDriver.WaitForPage("UriWebViewPage");
            // Single throws unless exactly one WebView is on the page. The URL compared is null
            // when its source is not a URL source.
            Assert.Equal(uri, Host.OnMain(() => (OnPage<WebView>().Single().Source as UrlWebViewSource)?.Url));
            Tap("BackArrowTapped", callingPage);
        }

        /// <summary>
        /// On a page with a help link: it opens the FAQ, whose back arrow leads back here.
        /// </summary>
        public static void HelpAndBack(string page)
        {
            Tap("helpFAQTapped", "SelrinorFAQPage");
            Tap("BackArrowTapped", page);
        }

        public static ISelrinorProfileService Profile
        {
            // Resolved again on every read, so the test sees whichever profile service the locator
            // holds at that moment.
            get { return ViewModelLocator.Instance.Resolve<ISelrinorProfileService>(); }
        }

        /// <summary>
        /// Runs the body with an environment setting changed, and puts it back afterwards.
        /// </summary>
        public static void With(string name, string value, Action body)
        {
            // The old value is saved first so that finally can restore it even when body throws.
            // When the variable was unset, old is null, and setting null removes the variable
            // again.
            var old = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable(name, value);
            try
            {
                body();
            }
            finally
            {
                Environment.SetEnvironmentVariable(name, old);
            }
        }

        public static string ManifestVersionName()
        {
            // Reads the manifest from the repository source tree, not from a built package.
            var manifest = XDocument.Load(Path.Combine(TestEnvironment.RepositoryRoot, "SelrinorClientsDroid", "Properties", "AndroidManifest.xml"));
            // versionName is in the Android XML namespace, so the name needs that namespace to be
            // found. A missing attribute makes Value throw a NullReferenceException.
            return manifest.Root.Attribute(XName.Get("versionName", "http://schemas.android.com/apk/res/android")).Value;
        }
    }

    [Collection("App")]
    public class ScreenJobTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so AppDriver.Start runs before every test in
        /// this class.
        /// </summary>
        public ScreenJobTests()
        {
            AppDriver.Start();
        }

        /// <summary>
        /// Gives the position of the showing slide among the carousel's children, or -1 if it is
        /// not among them. The cast throws when the page showing is not a carousel.
        /// </summary>
        static int Slide()
        {
            return Host.OnMain(() =>
            {
                var carousel = (CarouselPage)Host.CurrentPage;
                return carousel.Children.IndexOf(carousel.CurrentPage);
            });
        }

        static void WaitForSlide(int slide)
        {
            // The && makes the carousel type check run before Slide casts the page. On timeout,
            // the failure message names the type of the page that is showing.
            Assert.True(Host.WaitFor(() => Host.CurrentPage is CarouselPage && Slide() == slide), "expected slide " + slide + ", showing " + Host.CurrentPage?.GetType().Name);
        }

        [Fact]
        public void StartRunsSplashThenMainActivityWithDroidServicesAndShowsHome()
        {
            // Checks the start-up log. IndexOf returns -1 for a missing line, so the check passes
            // only when both activities were logged, splash first. For example, splash at 3 and
            // main at 5 passes, while a missing MainActivity gives -1 and fails.
            var lines = Host.Lines.ToList();
            var splash = lines.IndexOf("[activity] SplashActivity");
            var main = lines.IndexOf("[activity] MainActivity");
            Assert.True(splash >= 0 && main > splash, "activities started: " + string.Join(", ", lines.Where(l => l.StartsWith("[activity] "))));
            // The first page logged must be the remote home page, not merely some page logged
            // later.
            Assert.Equal("[page] SelrinorRemoteHomePage", lines.First(l => l.StartsWith("[page] ")));

            // Checks that start-up registered the Android implementations of the platform,
            // localization and analytics services.
            Assert.IsType<App>(Host.OnMain(() => Application.Current));
            Assert.IsType<PlatformSpecific_Droid>(DependencyService.Get<IPlatformSpecificInterface>());
            Assert.IsType<LocalizationHelper>(DependencyService.Get<ILocalize>());
            Assert.IsType<AnalyticsManager>(ViewModelLocator.Instance.Resolve<IAnalyticsManager>());

            // App.OnStart gave AppResources the culture LocalizationHelper reports.
            var appResources = typeof(App).Assembly.GetType("Selrinor.Clients.Core.Resources.AppResources");
            // AppResources is found by name and its static Culture property is read through
            // reflection, hence GetValue(null). NonPublic is in the flags so the property is found
            // whatever its access level.
            var culture = (CultureInfo)appResources.GetProperty("Culture", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
            Assert.Equal(DependencyService.Get<ILocalize>().GetCurrentCultureInfo(), culture);
        }

        [Fact]
        public void HomeOpensWelcome()
        {
            AppDriver.Show<SelrinorRemoteHomeViewModel>();
            Assert.Equal("bgwithlogo", Host.OnMain(() => ((FileImageSource)Host.CurrentPage.BackgroundImageSource).File));
            ScreenSteps.Tap("SetupTapped", "SelrinorWelcomePage");
            // The home page uses the background with the logo, and the welcome page switches to
            // the one without.
            Assert.Equal("bgnologo", Host.OnMain(() => ((FileImageSource)Host.CurrentPage.BackgroundImageSource).File));
        }

        [Fact]
        public void WelcomeAgreesToSafetySlidesAndOpensLicense()
        {
            AppDriver.Show<SelrinorWelcomeViewModel>();
            ScreenSteps.Tap("UriViewTapped", "UriWebViewPage");
            // The license link opens the web page at the license URL from the resources, and its
            // back arrow returns to the welcome page before Agree is tapped.
            ScreenSteps.WebPageBackTo(ScreenSteps.R("hyperlnk_license_agreement"), "SelrinorWelcomePage");
            ScreenSteps.Tap("AgreeCommand", "SelrinorSafetyCarouselPage");
        }

        [Fact]
        public void SafetySlidesNeedBluetoothThenAdvanceGoBackAndLeadToPairing()
        {
            // With SELRINOR_BLUETOOTH set to off, the first slide's button raises the turn-on
            // dialog. After yes, the carousel is still on slide 0.
            ScreenSteps.With("SELRINOR_BLUETOOTH", "off", () =>
            {
                AppDriver.Show<SelrinorSafetyCarouselViewModel>();
                // Each slide's title is taken to be the first Label of its tree in pre-order, so
                // the order of labels inside a slide decides what is compared.
                var titles = Host.OnMain(() => ((CarouselPage)Host.CurrentPage).Children.Select(slide => ScreenSteps.Tree(slide).OfType<Label>().First().Text).ToList());
                Assert.Equal(new[] { "safety_bluetooth_title", "safety_ladder_title", "safety_warning_title", "safety_pleasenote_title", "safety_letsbegin_title" }.Select(ScreenSteps.R), titles);

                AppDriver.Run("tap ButtonClickCommand");
                Assert.Equal(ScreenSteps.R("safety_bluetooth_turnon"), AppDriver.WaitForDialog(ScreenSteps.R("safety_bluetooth_turnon")).Message);
                AppDriver.Run("yes");
                Assert.Equal(0, Slide());
            });

            // With has restored the Bluetooth setting by this point, so each tap advances one
            // slide, through slides 1 to 4 of the five.
            for (var slide = 1; slide <= 4; slide++)
            {
                AppDriver.Run("tap ButtonClickCommand");
                WaitForSlide(slide);
            }
            // The back arrow goes from slide 4 to slide 3, the button goes to 4 again, and on the
            // last slide the button leaves the carousel for pairing.
            AppDriver.Run("tap BackArrowTapped");
            WaitForSlide(3);
            AppDriver.Run("tap ButtonClickCommand");
            WaitForSlide(4);
            ScreenSteps.Tap("ButtonClickCommand", "SelrinorMainPairingPage");
        }

        [Fact]
        public void SelectOpenerLeadsToPairingWebPagesAndBack()
        {
            AppDriver.Show<SelrinorSelectOpenerViewModel>();
            ScreenSteps.Tap("NonDIPGDOTapped", "UriWebViewPage");
            ScreenSteps.WebPageBackTo(ScreenSteps.R("hyperlnk_gdo_programming"), "SelrinorSelectOpenerPage");
            ScreenSteps.Tap("UriViewTapped", "UriWebViewPage");
            ScreenSteps.WebPageBackTo(ScreenSteps.R("hyperlnk_faq"), "SelrinorSelectOpenerPage");
            ScreenSteps.Tap("DipGDOTapped", "SelrinorMainPairingPage");

            // The page is shown again because DipGDOTapped left it. From here the back arrow leads
            // to the safety slides.
            AppDriver.Show<SelrinorSelectOpenerViewModel>();
            ScreenSteps.Tap("BackArrowTapped", "SelrinorSafetyCarouselPage");
        }

        [Fact]
        public void DebugModeToastsAndOffersUpdateForUpToDateDevice()
        {
            // The bucket's newest firmware is the device's own version: nothing to update.
            TestEnvironment.PutFile("selrinor_01_00_00.bin", new byte[] { 1 });
            // The firmware file is deleted in finally, so later tests find the bucket without it
            // even when this test fails.
            try
            {
                // Nested With calls set the device name and the firmware version only for the
                // body, and restore them inner first.
                ScreenSteps.With("SELRINOR_BLE_DEVICE", "Reflection 1A2B", () => ScreenSteps.With("SELRINOR_BLE_FIRMWARE", "01.00.00", () =>
                {
                    AppDriver.Show<SelrinorMainPairingViewModel>();
                    // Mark records a position in the host output, so only toasts printed after it
                    // are compared.
                    var mark = Host.Mark();
                    // Three taps on the navigation icon must toggle debug mode on, off and on
                    // again, with one toast for each tap.
                    AppDriver.Run("tap NavIconTapped", "tap NavIconTapped", "tap NavIconTapped");
                    Assert.Equal(new[] { "[toast] Debug Mode:True", "[toast] Debug Mode:False", "[toast] Debug Mode:True" }, Host.LinesSince(mark).Where(l => l.StartsWith("[toast] ")));

                    AppDriver.Run("tap PairButtonClicked");
                    AppDriver.WaitForDialog(ScreenSteps.R("successful_pairing_dialog_message"));
                    AppDriver.Run("yes");
                    // After the pairing dialog is confirmed, the update dialog must offer skip as
                    // its negative button, and skipping leads to step 2.
                    var update = AppDriver.WaitForDialog(ScreenSteps.R("ota_popup_title"));
                    Assert.Equal(ScreenSteps.R("skip_text"), update.NegativeText);
                    AppDriver.Run("no");
                    AppDriver.WaitForPage("SelrinorSetupStep2Page");
                }));
            }
            finally
            {
                TestEnvironment.DeleteFile("selrinor_01_00_00.bin");
            }
        }

        [Fact]
        public void PairingBackArrowReturnsToSafetySlides()
        {
            AppDriver.Show<SelrinorMainPairingViewModel>();
            ScreenSteps.Tap("BackArrowTapped", "SelrinorSafetyCarouselPage");
        }

        [Fact]
        public void Step2LeadsToStep2bAndHelp()
        {
            AppDriver.Show<SelrinorSetupStep2ViewModel>();
            ScreenSteps.HelpAndBack("SelrinorSetupStep2Page");
            ScreenSteps.Tap("NextTapped", "SelrinorSetupStep2bPage");
        }

        [Fact]
        public void Step2bStoresDipPositionsAndGoesBackOrToHelp()
        {
            // Each pass opens step 2b afresh and taps the button for 2 or 3 positions. The stored
            // profile's DipPositions must then equal that number.
            foreach (var positions in new[] { 2, 3 })
            {
                AppDriver.Show<SelrinorSetupStep2bViewModel>();
                ScreenSteps.Tap("ButtonPosCommand" + positions, "SelrinorSetupStep3Page");
                Assert.Equal(positions, ScreenSteps.Profile.GetSelrinorProfile().DipPositions);
            }

            AppDriver.Show<SelrinorSetupStep2bViewModel>();
            ScreenSteps.HelpAndBack("SelrinorSetupStep2bPage");
            ScreenSteps.Tap("BackArrowTapped", "SelrinorSetupStep2Page");
        }

        [Fact]
        public void Step3OffersCountsByPositionsAndStoresTheCount()
        {
            // The counts step 3 must offer for each position choice: 2 positions gives 8, 9, 10
            // and 12, and 3 positions gives 7, 8 and 9.
            var offered = new Dictionary<int, string[]> { { 2, new[] { "8", "9", "10", "12" } }, { 3, new[] { "7", "8", "9" } } };
            foreach (var positions in offered.Keys)
            {
                AppDriver.Show<SelrinorSetupStep2bViewModel>();
                ScreenSteps.Tap("ButtonPosCommand" + positions, "SelrinorSetupStep3Page");
                // Only visible buttons are kept, ordered by grid row, so hidden buttons and the
                // order of the grid's children do not affect the list.
                var counts = Host.OnMain(() => ((Grid)((ContentView)Host.CurrentPage.FindByName("ButtonCountGrid")).Content).Children
                    .OfType<Button>().Where(b => b.IsVisible).OrderBy(Grid.GetRow).Select(b => b.Text).ToArray());
                Assert.Equal(offered[positions], counts);

                // The last count offered is tapped by its text, for example 12 after choosing 2
                // positions, and must be stored as DipSwitchCount.
                var count = offered[positions].Last();
                ScreenSteps.Tap(count, "SelrinorSetupStep3DipsPage");
                Assert.Equal(int.Parse(count), ScreenSteps.Profile.GetSelrinorProfile().DipSwitchCount);
            }

            AppDriver.Show<SelrinorSetupStep3ViewModel>();
            ScreenSteps.HelpAndBack("SelrinorSetupStep3Page");
            ScreenSteps.Tap("BackArrowTapped", "SelrinorSetupStep2bPage");
        }

        [Fact]
        public void Step4LeadsTo4bWhichShowsLedTextAndLeadsToStep5()
        {
            AppDriver.Show<SelrinorSetupStep4ViewModel>();
            ScreenSteps.HelpAndBack("SelrinorSetupStep4Page");
            ScreenSteps.Tap("NextCommand", "SelrinorSetupStep4bPage");

            // FormattedText.ToString joins the texts of the spans, so the label must equal the six
            // resource texts concatenated with nothing between them. It is null when the label has
            // no formatted text.
            var text = Host.OnMain(() => ((Label)Host.CurrentPage.FindByName("ProgrammingLEDwithBegin")).FormattedText?.ToString());
            Assert.Equal(string.Concat(new[] { "step4b_pressbutton", "step4b_twice", "step4b_and", "step4b_immediately", "step4b_pressanyother", "step4b_assoonasdoor" }.Select(ScreenSteps.R)), text);
            ScreenSteps.Tap("NextCommand", "SelrinorSetupStep5Page");
        }

        [Fact]
        public void Step5YesSucceedsNoAsksToPairAgainOrOpenFaq()
        {
            AppDriver.Show<SelrinorSetupStep5ViewModel>();
            ScreenSteps.Tap("YesTapped", "SelrinorSuccessPage");

            // Both answers go through the failure dialog: yes leads back to pairing, and no leads
            // to the FAQ.
            foreach (var answer in new[] { "yes", "no" })
            {
                AppDriver.Show<SelrinorSetupStep5ViewModel>();
                AppDriver.Run("tap NoTapped");
                var dialog = AppDriver.WaitForDialog(ScreenSteps.R("dialog_fail_title"));
                Assert.Equal(ScreenSteps.R("yes_text"), dialog.PositiveText);
                Assert.Equal(ScreenSteps.R("no_text"), dialog.NegativeText);
                AppDriver.Run(answer);
                AppDriver.WaitForPage(answer == "yes" ? "SelrinorMainPairingPage" : "SelrinorFAQPage");
            }
            // The loop ends on the FAQ reached through no, and from there the back arrow leads to
            // the welcome page.
            ScreenSteps.Tap("BackArrowTapped", "SelrinorWelcomePage");
        }

        [Fact]
        public void SuccessProgramsAnotherOrOpensProducts()
        {
            foreach (var another in new[] { "Button", "Remote" })
            {
                AppDriver.Show<SelrinorSuccessViewModel>();
                var mark = Host.Mark();
                ScreenSteps.Tap("Another" + another + "Tapped", "SelrinorMainPairingPage");
                // The test waits until the analytics line appears after the mark rather than
                // checking once. For example, the second pass expects
                // Application/ProgramAnother/Remote.
                Assert.True(Host.WaitFor(() => AppDriver.Printed(mark, "[analytics] event Application/ProgramAnother/" + another)));
            }

            AppDriver.Show<SelrinorSuccessViewModel>();
            ScreenSteps.Tap("UriViewTapped", "UriWebViewPage");
            ScreenSteps.WebPageBackTo(ScreenSteps.R("hyperlnk_additional_selrinor_products"), "SelrinorSuccessPage");
        }

        [Fact]
        public void FaqShowsQuestionsVersionsAndMoreFaqsAndReturnsToItsOpener()
        {
            // No device connected.
            AppDriver.Run("device off", "device on");
            AppDriver.Show<SelrinorSetupStep2ViewModel>();
            ScreenSteps.Tap("helpFAQTapped", "SelrinorFAQPage");

            // Number of answers for each FAQ question in order: question 4 has five answers and
            // every other question has one.
            var answers = new[] { 1, 1, 1, 5, 1, 1 };
            // Builds resource keys in reading order, each question followed by its answers, for
            // example help_page_faq_q4 and then _a1 to _a5. SelectMany's index q starts at zero,
            // hence q + 1.
            var expected = answers.SelectMany((count, q) => new[] { "help_page_faq_q" + (q + 1) }
                .Concat(Enumerable.Range(1, count).Select(a => "help_page_faq_q" + (q + 1) + "_a" + a))).Select(ScreenSteps.R);
            // Every Label under FAQList, in pre-order, must match, so any added or reordered label
            // changes the comparison.
            var shown = Host.OnMain(() => ScreenSteps.Tree((Element)Host.CurrentPage.FindByName("FAQList")).OfType<Label>().Select(l => l.Text).ToList());
            Assert.Equal(expected, shown);
            // The software version shown must be the versionName from the Android manifest.
            Assert.Equal("Software Version: " + ScreenSteps.ManifestVersionName(), Host.OnMain(() => ((Label)Host.CurrentPage.FindByName("SoftwareVersion")).Text));
            // With no device connected, the firmware label reports that it is not connected.
            Assert.Equal("Firmware Version: Not Connected!", Host.OnMain(() => ((Label)Host.CurrentPage.FindByName("FirmwareVersion")).Text));

            ScreenSteps.Tap("UriViewTapped", "UriWebViewPage");
            ScreenSteps.WebPageBackTo(ScreenSteps.R("hyperlnk_faq"), "SelrinorFAQPage");
            ScreenSteps.Tap("BackArrowTapped", "SelrinorSetupStep2Page");
        }

        [Fact]
        public void WebPageShowsItsUriAndReturnsToCallingPage()
        {
            AppDriver.Show<SelrinorSetupStep4bViewModel>();
            var parameters = new PageParameters { Uri = "https://support.example/some/page", CallingPage = "SelrinorSetupStep4bPage" };
            // Navigates directly with parameters instead of a tap, so any URI and calling page can
            // be checked. The call is not awaited, and WebPageBackTo waits for the page instead.
            Host.OnMain(() => { ViewModelLocator.Instance.Resolve<INavigationService>().NavigateToAsync<UriWebViewModel>(parameters); });
            ScreenSteps.WebPageBackTo("https://support.example/some/page", "SelrinorSetupStep4bPage");
        }

        [Fact]
        public void DipPhotoExpandsToPinchZoomAndBack()
        {
            AppDriver.Show<SelrinorSetupStep2ViewModel>();
            // The photo is found by its AutomationId, which is also the name the tap command below
            // uses.
            var photo = ScreenSteps.OnPage<Image>().Single(i => i.AutomationId == "ExpandTapped");
            Assert.Equal("realdipphoto", ScreenSteps.ImageFile(photo));

            ScreenSteps.Tap("ExpandTapped", "PinchZoomImagePage");
            // The zoom page must show the same image file as the photo on step 2.
            Assert.Equal("realdipphoto", ScreenSteps.ImageFile(Host.OnMain(() => (Image)Host.CurrentPage.FindByName("ZoomImage"))));
            ScreenSteps.Tap("BackArrowTapped", "SelrinorSetupStep2Page");
        }
    }
}
