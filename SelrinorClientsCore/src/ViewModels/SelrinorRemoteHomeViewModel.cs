using System.Windows.Input;
using Selrinor.Clients.Core.ViewModels.Base;
using Selrinor.Clients.Core.ViewModels.SELRINOR;
using Xamarin.Forms;

namespace Selrinor.Clients.Core.ViewModels
{
    /// <summary>
    /// The first page; its one command starts the setup at the welcome page.
    /// </summary>
    public class SelrinorRemoteHomeViewModel : ViewModelBase
    {
        public ICommand SetupTapped
        {
            get { return new Command(SetupClickedAsync); }
        }

        private async void SetupClickedAsync(object obj)
        {
            await NavigationService.NavigateToAsync<SelrinorWelcomeViewModel>();
        }
    }
}
