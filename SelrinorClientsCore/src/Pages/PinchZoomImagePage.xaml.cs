/*
 * Code-behind for a page that loads its XAML layout and declares landscape as its single supported
 * orientation through ISupportOrientation.
 */
using Selrinor.Clients.Core.Enums;
using Selrinor.Clients.Core.Helpers;
using Xamarin.Forms.Xaml;

using Xamarin.Forms;

namespace Selrinor.Clients.Core.Pages
{
    public partial class PinchZoomImagePage : ISupportOrientation
    {
        public PinchZoomImagePage()
        {
            InitializeComponent();
        }

        public DeviceOrientation[] SupportedOrientation { get; } = { DeviceOrientation.Landscape };

        /// <summary>
        /// Only forwards to the base class, so no page-specific work runs when it appears.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
