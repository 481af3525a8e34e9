/*
 * Drives one setup step screen: it shows an instruction text built from localized resources and
 * moves on to the step-5 view model when Next is pressed.
 */
using System;
using System.Windows.Input;
using Selrinor.Clients.Core.ViewModels.Base;
using Xamarin.Forms;
using Selrinor.Clients.Core.Services;
using Selrinor.Clients.Core.Resources;
using System.Threading.Tasks;

namespace Selrinor.Clients.Core.ViewModels.SELRINOR
{
    public class SelrinorSetupStep4bViewModel : ViewModelBase 
    {
		/// <summary>
		/// A new Command is created on each read of the property, bound to the same handler.
		/// </summary>
		public ICommand NextCommand => new Command(NextClicked);

		public SelrinorSetupStep4bViewModel()
		{
		}

		private async void NextClicked(object obj)
		{
			await NavigationService.NavigateToAsync<SelrinorSetupStep5ViewModel>();
		}

		/// <summary>
		/// There is no await between the two assignments, so the method runs synchronously and
		/// IsBusy is true only momentarily.
		/// </summary>
		public override async Task InitializeAsync(object navigationData)
		{
			IsBusy = true;
		
			IsBusy = false;
		}

		public override async Task DeInitializeAsync()
		{
		}
        
        /// <summary>
        /// Rebuilt on every read and never announced as changed; six localized spans alternate
        /// plain and bold-italic, so three phrases are emphasized.
        /// </summary>
        public FormattedString ProgrammingLEDwithBegin
        {
            get
            {
                
                var formattedString = new FormattedString();
                formattedString.Spans.Add(new Span { Text = AppResources.step4b_pressbutton });
                formattedString.Spans.Add(new Span { Text = AppResources.step4b_twice, FontAttributes = FontAttributes.Bold | FontAttributes.Italic });
				formattedString.Spans.Add(new Span { Text = AppResources.step4b_and });
				formattedString.Spans.Add(new Span { Text = AppResources.step4b_immediately, FontAttributes = FontAttributes.Bold | FontAttributes.Italic });
                formattedString.Spans.Add(new Span { Text = AppResources.step4b_pressanyother});
                formattedString.Spans.Add(new Span { Text = AppResources.step4b_assoonasdoor, FontAttributes = FontAttributes.Bold | FontAttributes.Italic });

                return formattedString;

            }
        }
	}
}
