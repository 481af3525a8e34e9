// Stands in for Android.App: activities (started on the main loop), the application context and
// alert dialogs, which print what they show and wait for the host to press their buttons.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Context
    {
        private ScreenOrientation _requestedOrientation = ScreenOrientation.Unspecified;

        public ScreenOrientation RequestedOrientation
        {
            get { return _requestedOrientation; }
            set
            {
                _requestedOrientation = value;
                // The new orientation is only recorded and printed here; on a device the screen
                // rotates.
                Console.WriteLine("[activity] orientation " + value);
            }
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// As on a device, the new activity is created on the main loop after the caller returns.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            Launch(intent.Component);
        }

        public void RunOnUiThread(Action action)
        {
            if (MainLoop.IsMainThread)
                action();
            else
                MainLoop.Post(action);
        }

        /// <summary>
        /// What the system does to start an activity (the launcher starts the MainLauncher one).
        /// </summary>
        public static void Launch(Type activityType)
        {
            MainLoop.Post(() =>
            {
                var activity = (Activity)System.Activator.CreateInstance(activityType);
                Console.WriteLine("[activity] " + activityType.Name);
                activity.OnCreate(null);
            });
        }
    }

    public class Application : Context
    {
        private static readonly Application _context = new Application();

        public static Context Context
        {
            get { return _context; }
        }
    }

    public class Dialog
    {
        public bool IsShowing { get; protected set; }

        public virtual void Dismiss()
        {
            IsShowing = false;
        }
    }

    /// <summary>
    /// Open dialogs stack up; Current is the one on top, the one the user can touch.
    /// </summary>
    public class AlertDialog : Dialog
    {
        public const int PositiveButton = -1;
        public const int NegativeButton = -2;

        private static readonly List<AlertDialog> _open = new List<AlertDialog>();

        private EventHandler<DialogClickEventArgs> _positiveHandler;
        private EventHandler<DialogClickEventArgs> _negativeHandler;
        private EventHandler<DialogClickEventArgs> _itemsHandler;

        public static AlertDialog Current
        {
            get
            {
                lock (_open)
                {
                    return _open.Count > 0 ? _open[_open.Count - 1] : null;
                }
            }
        }

        public string Title { get; private set; }
        public string Message { get; private set; }
        public string PositiveText { get; private set; }
        public string NegativeText { get; private set; }
        public IReadOnlyList<string> Items { get; private set; }
        public bool Cancelable { get; private set; }

        public void Show()
        {
            lock (_open)
            {
                _open.Add(this);
            }
            IsShowing = true;
            Screen.Print((Items != null ? "[sheet] " : "[dialog] ") + this);
        }

        /// <summary>
        /// "title | message | [positive] [negative]", or "title | 0:row 1:row ..." for a list.
        /// </summary>
        public override string ToString()
        {
            if (Items != null)
            {
                var rows = new List<string>();
                for (int i = 0; i < Items.Count; i++)
                    rows.Add(i + ":" + Items[i]);
                return Title + " | " + string.Join(" ", rows);
            }
            var buttons = new List<string>();
            if (PositiveText != null)
                buttons.Add("[" + PositiveText + "]");
            if (NegativeText != null)
                buttons.Add("[" + NegativeText + "]");
            return Title + " | " + Message + " | " + string.Join(" ", buttons);
        }

        public override void Dismiss()
        {
            lock (_open)
            {
                _open.Remove(this);
            }
            base.Dismiss();
        }

        /// <summary>
        /// The user's touch: PositiveButton, NegativeButton or a row of the list. The dialog closes
        /// first, then the handler runs; false when the dialog has no such button or row.
        /// </summary>
        public bool Click(int which)
        {
            var exists = which == PositiveButton ? PositiveText != null : which == NegativeButton ? NegativeText != null : Items != null && which >= 0 && which < Items.Count;
            if (!exists)
                return false;
            Dismiss();
            var handler = which == PositiveButton ? _positiveHandler : which == NegativeButton ? _negativeHandler : _itemsHandler;
            handler?.Invoke(this, new DialogClickEventArgs(which));
            return true;
        }

        public class Builder
        {
            private readonly AlertDialog _dialog = new AlertDialog();

            public Builder(Context context)
            {
            }

            public Builder SetTitle(string title)
            {
                _dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                _dialog.Message = message;
                return this;
            }

            /// <summary>
            /// The flag is only stored here: nothing closes a dialog on back or an outside touch,
            /// as Android does for a cancelable dialog.
            /// </summary>
            public Builder SetCancelable(bool cancelable)
            {
                _dialog.Cancelable = cancelable;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.PositiveText = text;
                _dialog._positiveHandler = handler;
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.NegativeText = text;
                _dialog._negativeHandler = handler;
                return this;
            }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.Items = items;
                _dialog._itemsHandler = handler;
                return this;
            }

            public AlertDialog Create()
            {
                // Each call returns the same dialog object, unlike Android, where each Create
                // builds a new dialog.
                return _dialog;
            }
        }
    }
}
