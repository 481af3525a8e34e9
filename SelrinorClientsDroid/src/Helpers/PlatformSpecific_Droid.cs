/*
 * Implements the shared platform interface on Android: app version, emulator check, Bluetooth
 * adapter state, reading files from the personal folder, and native dialogs, action sheets,
 * progress HUDs and toasts. Dialog and action-sheet methods take the current Forms context as an
 * Activity and build on its UI thread. ShowActionSheet stores its config in a field that the click
 * handler reads later, so taps always resolve against the sheet shown most recently.
 */
using System;
using System.IO;
using Xamarin.Forms;
using Selrinor.Clients.Core.Services;
using Android.Widget;
using Android.Views;
using System.Resources;
using System.Linq;
using Selrinor.Clients.Core.Models;
using Xamarin.Forms.Platform.Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Provider;
using Android.Util;
using AndroidHUD;
using Android.Net;
using Android.Bluetooth;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Linq.Expressions;

namespace Selrinor.Clients.Droid.Helpers
{
    public class PlatformSpecific_Droid : IPlatformSpecificInterface
    {
        /// <summary>
        /// Config of the last action sheet shown; the item positions in that sheet line up with its
        /// ActionConfigs, which is what lets the click handler index into it.
        /// </summary>
        private ActionSheetConfig _actionsheetconfig;

        public PlatformSpecific_Droid()
        {

        }

        public string GetVersionNumber()
        {
            var context = Forms.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
        }

        public bool CheckIfSimulator()
        {
            //http://android-developers.blogspot.com/2011/03/identifying-app-installations.html
            if (Build.Fingerprint != null)
            {
                // A fingerprint containing "vbox" or "generic" counts as an emulator; a null
                // fingerprint counts as a real device.
                if (Build.Fingerprint.Contains("vbox") || Build.Fingerprint.Contains("generic"))
                {
                    return true;
                }
            }
            return false;
        }

        public string GetFolderPath()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        }

        public bool IsBluetoothOn()
        {
            // Reports only whether the default adapter is switched on, not whether any device is
            // connected.
            return Android.Bluetooth.BluetoothAdapter.DefaultAdapter.IsEnabled;
        }

        public void EnableBluetooth()
        {
            // Enable asks the adapter to turn on without prompting the user and returns before it
            // has finished, so IsBluetoothOn can still be false right afterwards.
            Android.Bluetooth.BluetoothAdapter.DefaultAdapter.Enable();
        }

        public void blegattcallback()
        {
            //not implemented
        }

        public byte[] LoadFileAsBytes(string fileName)
        {
            // Builds the path in the same folder GetFolderPath returns; a name like data.bin
            // becomes that folder path followed by /data.bin.
            var filePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/" + fileName;
            try
            {
                // Null is returned both when the file is absent and when reading throws, so
                // callers cannot tell the two apart.
                if (File.Exists(filePath))
                    return File.ReadAllBytes(filePath);
            }
            catch (Exception) { }

            return null;
        }

        private void HandleActionSheetEvent(object sender, DialogClickEventArgs e)
        {
            // e.Which is the zero-based position of the tapped item, e.g. the second item maps to
            // ActionConfigs[1]; an entry with no action does nothing.
            var btn = _actionsheetconfig.ActionConfigs[e.Which];

            if (btn != null)
            {
                if (btn.ActionToTake != null)
                {
                    btn.ActionToTake();
                }
            }
        }

        public void ShowActionSheet(ActionSheetConfig actionsheetConfig)
        {
            var activity = Forms.Context as Activity;
            // Stored before the dialog is built so the handler, which runs later on a tap, reads
            // this config.
            this._actionsheetconfig = actionsheetConfig;

            activity.RunOnUiThread(() =>
            {
                AlertDialog.Builder actionsheet = new AlertDialog.Builder(Forms.Context);
                actionsheet.SetTitle(actionsheetConfig.Title);
                actionsheet.SetCancelable(true);

                // Copies each message in order into an array, so array position i is the same
                // entry as ActionConfigs[i].
                String[] actions = new String[actionsheetConfig.ActionConfigs.Count()];
                int i = 0;
                foreach (ActionConfig ac in actionsheetConfig.ActionConfigs)
                {
                    actions[i] = ac.Message;
                    i++;
                }

                actionsheet.SetItems(actions, HandleActionSheetEvent);

                actionsheet.Create().Show();
            });
        }

        private void DoNothingClickEventHandler(object sender, DialogClickEventArgs e)
        {
            //do nothing;
        }

        public void ShowConfirmDialog(string title, string message, string okbuttonText, Action okAction)
        {
            // An empty cancel text suppresses the negative button, giving a single-button dialog.
            ShowConfirmDialog(title, message, okbuttonText, "", okAction, null);
        }

        public void ShowConfirmDialog(string title, string message, string okbuttonText, string cancelbuttonText, Action okAction, Action cancelAction)
        {
            var activity = Forms.Context as Activity;

            activity.RunOnUiThread(() =>
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(Forms.Context);

                alert.SetTitle(title);
                alert.SetMessage(message);
                // Not cancelable, so Back and taps outside do not close it; only a button does.
                alert.SetCancelable(false);

                // A button is added only when its text is not empty; with no action it still
                // closes the dialog through a handler that does nothing.
                if (okbuttonText != String.Empty)
                {
                    if (okAction != null)
                    {
                        alert.SetPositiveButton(okbuttonText, (sender, e) =>
                        {
                            okAction();
                        });
                    }
                    else
                    {
                        alert.SetPositiveButton(okbuttonText, DoNothingClickEventHandler);
                    }
                }

                if (cancelbuttonText != String.Empty)
                {
                    if (cancelAction != null)
                    {
                        alert.SetNegativeButton(cancelbuttonText, (sender, e) =>
                        {
                            cancelAction();
                        });
                    }
                    else
                    {
                        alert.SetNegativeButton(cancelbuttonText, DoNothingClickEventHandler);
                    }
                }

                alert.Create().Show();
            });
        }

        public void ShowProgressDialog(bool showspinneronly, string title, int currentValue, int maxValue)
        {
            // Draws the HUD over a black mask with currentValue as its progress value; the
            // two-argument overload passes -1 here.
            AndHUD.Shared.Show(Forms.Context, title, currentValue, MaskType.Black);
        }

        public void ShowProgressDialog(bool showspinneronly, string title)
        {
            ShowProgressDialog(showspinneronly, title, -1, -1);
        }

        public void UpdateProgressDialog(string title, float currentValue)
        {
            // The float is truncated toward zero before display, e.g. 42.9 shows as 42.
            AndHUD.Shared.Show(Forms.Context, title, (int)currentValue, MaskType.Black);
        }

        public void HideProgressDialog()
        {
            AndHUD.Shared.CurrentDialog.Dismiss();
        }

        public void ShowToast(string message, TimeSpan lengthToShow)
        {
            AndHUD.Shared.ShowToast(Forms.Context, message, MaskType.Black, lengthToShow);
        }
    }
}
