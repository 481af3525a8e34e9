using System;
using Selrinor.Clients.Core.Helpers;
using Selrinor.Clients.Core.ViewModels.SELRINOR;

namespace Selrinor.Clients.Core.Pages.SELRINOR
{
    public partial class SelrinorSafetyCarouselPage : Xamarin.Forms.CarouselPage, ISupportOrientation
    {
        /// <summary>
        /// Assumes BindingContext is a SelrinorSafetyCarouselViewModel; any other binding context
        /// makes this cast throw. The async handler is not awaited.
        /// </summary>
        public void Handle_CurrentPageChanged (object sender, EventArgs e)
        {
            ((SelrinorSafetyCarouselViewModel) BindingContext).Handle_CurrentPageChangedAsync(sender, e);
        }

        public SelrinorSafetyCarouselPage()
        {
            InitializeComponent ();
        }

        /// <summary>
        /// Portrait only; a new array is returned on each read, so callers cannot alter the stored
        /// set.
        /// </summary>
        public DeviceOrientation[] SupportedOrientation
        {
            get
            {
                return new[]
                {
                    DeviceOrientation.Portrait,
                };
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
