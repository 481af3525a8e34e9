using System;
using System.Linq;
using System.Resources;
using Android.App;
using AndroidHUD;
using Selrinor.Clients.Core.Services;
using Selrinor.Clients.Core.ViewModels.Base;
using Selrinor.Launcher;
using Xamarin.Forms;
using Xunit;

namespace Selrinor.Tests
{
    /// <summary>
    /// Starts the app once, as the launcher does, and drives it as a user would: through typed
    /// launcher lines, and to reach a screen, through the app's own NavigationService.
    /// </summary>
    public static class AppDriver
    {
        private static readonly ResourceManager Texts = new ResourceManager("Selrinor.Clients.Core.Resources.AppResources", typeof(Selrinor.Clients.Core.App).Assembly);

        public static void Start()
        {
            TestEnvironment.EnsureStarted();
            Host.Start();
        }

        /// <summary>
        /// Closes what an earlier test left open and shows the page of the given view model.
        /// </summary>
        public static void Show<TViewModel>(object parameter = null) where TViewModel : ViewModelBase
        {
            Start();
            // A page left while its view model still loads would attach its handlers after leaving.
            Assert.True(Host.WaitFor(() => (Host.CurrentPage?.BindingContext as ViewModelBase)?.IsBusy != true));
            CloseDialogs();
            Host.OnMain(() => { ViewModelLocator.Instance.Resolve<INavigationService>().NavigateToAsync<TViewModel>(parameter); });
            Assert.True(Host.WaitFor(() => Host.CurrentPage?.BindingContext is TViewModel shown && !shown.IsBusy), "expected the loaded page of " + typeof(TViewModel).Name);
        }

        public static void CloseDialogs()
        {
            Host.OnMain(() =>
            {
                while (AlertDialog.Current != null)
                    AlertDialog.Current.Dismiss();
                if (AndHUD.Shared.CurrentDialog?.IsShowing == true)
                    AndHUD.Shared.CurrentDialog.Dismiss();
            });
        }

        public static void Run(params string[] lines)
        {
            foreach (var line in lines)
                Host.Run(line);
        }

        public static void WaitForPage(string pageName, int timeoutMs = 15000)
        {
            Assert.True(Host.WaitFor(() => Host.CurrentPage?.GetType().Name == pageName, timeoutMs),
                "expected " + pageName + ", showing " + Host.CurrentPage?.GetType().Name);
        }

        /// <summary>
        /// Waits for an open dialog whose title or message holds the text, and returns it.
        /// </summary>
        public static AlertDialog WaitForDialog(string text, int timeoutMs = 15000)
        {
            Assert.True(Host.WaitFor(() => AlertDialog.Current != null && ((AlertDialog.Current.Title ?? "") + (AlertDialog.Current.Message ?? "")).Contains(text), timeoutMs),
                "expected a dialog with \"" + text + "\", open: " + AlertDialog.Current);
            return AlertDialog.Current;
        }

        /// <summary>
        /// A text of the app's AppResources.resx.
        /// </summary>
        public static string Text(string key)
        {
            return Texts.GetString(key);
        }

        public static bool Printed(int mark, string text)
        {
            return Host.LinesSince(mark).Any(l => l.Contains(text));
        }
    }
}
