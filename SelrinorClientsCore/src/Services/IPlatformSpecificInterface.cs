/*
 * Platform services that the shared code calls: app version, simulator check, folder path and
 * reading a file as bytes, plus UI such as action sheets, confirm dialogs with one or two buttons,
 * progress dialogs and toasts.
 */
using System;
using Selrinor.Clients.Core.Models;

namespace Selrinor.Clients.Core.Services
{
    public interface IPlatformSpecificInterface
    {
        string GetVersionNumber();

        bool CheckIfSimulator();

        string GetFolderPath();

        byte[] LoadFileAsBytes(string fileName);

        void ShowActionSheet(ActionSheetConfig actionsheetConfig);

        void ShowConfirmDialog(string title, string message, string okbuttonText, Action okAction);

        void ShowConfirmDialog(string title, string message, string okbuttonText, string cancelbuttonText, Action okAction, Action cancelAction);

        /// <summary>
        /// Takes int current and max values, while UpdateProgressDialog takes a single float, so
        /// updates carry no maximum of their own.
        /// </summary>
        void ShowProgressDialog(bool showspinneronly, string title, int currentValue, int maxValue);

        void ShowProgressDialog(bool showspinneronly, string title);

        void UpdateProgressDialog(string title, float currentValue);

        void HideProgressDialog();

        void ShowToast(string message, TimeSpan lengthToShow);
    }
}
