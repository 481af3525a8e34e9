// Stands in for AndroidHUD (AndHUD): the progress overlay and toasts, printed as they are shown.
using System;
using Android.App;
using Android.Content;

namespace AndroidHUD
{
    public enum MaskType
    {
        Black
    }

    public class AndHUD
    {
        public static AndHUD Shared { get; } = new AndHUD();

        /// <summary>
        /// The overlay shown last; dismissing it leaves it here, no longer showing. Null until the
        /// first Show.
        /// </summary>
        public ProgressHud CurrentDialog { get; internal set; }

        public void Show(Context context, string status, int progress, MaskType maskType)
        {
            lock (this)
            {
                // One overlay: while it shows, a new Show changes its text and progress.
                var hud = CurrentDialog;
                if (hud == null || !hud.IsShowing)
                    CurrentDialog = new ProgressHud(this, status, progress);
                else if (hud.Text == status && hud.Progress == progress)
                    return;
                else
                {
                    hud.Text = status;
                    hud.Progress = progress;
                }
            }
            Android.Screen.Print("[progress] " + status + " " + progress);
        }

        public void ShowToast(Context context, string status, MaskType maskType, TimeSpan timeout)
        {
            Android.Screen.Print("[toast] " + status);
        }
    }

    public class ProgressHud : Dialog
    {
        private readonly AndHUD _owner;

        internal ProgressHud(AndHUD owner, string text, int progress)
        {
            _owner = owner;
            Text = text;
            Progress = progress;
            IsShowing = true;
        }

        public string Text { get; internal set; }

        /// <summary>
        /// Percent shown, or -1 for a spinner.
        /// </summary>
        public int Progress { get; internal set; }

        public override void Dismiss()
        {
            lock (_owner)
            {
                if (!IsShowing)
                    return;
                IsShowing = false;
            }
            Console.WriteLine("[progress] hidden");
        }
    }
}
