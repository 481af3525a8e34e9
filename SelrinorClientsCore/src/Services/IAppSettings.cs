using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Plugin.Settings.Abstractions;


namespace Selrinor.Clients.Core.Services
{

    /// <summary>
    /// Derives from INotifyPropertyChanged so UI bindings can follow these values. A setter that
    /// skips PropertyChanged leaves bound views stale.
    /// </summary>
    public interface IAppSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets whether background scanning is enabled
        /// </summary>
        /// <value><c>true</c> if background scanning is enabled; otherwise, <c>false</c>.</value>
        bool EnableBackgroundScan { get; set; }

        /// <summary>
        /// uuid used for background scanning 
        /// </summary>
        Guid BackgroundScanServiceUuid { get; set; }


        /// <summary>
        /// should log or not
        /// </summary>
        bool IsLoggingEnabled { get; set; }


    }
}
