using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Selrinor.Clients.Core.ViewModels.Base;
using Xamarin.Forms;

namespace Selrinor.Clients.Core.ViewModels
{
    /// <summary>
    /// Shows the reference DIP photo full screen; the back arrow returns to the page whose full
    /// type name was passed in.
    /// </summary>
    public class PinchZoomImageViewModel : ViewModelBase
    {
        private string _callingpage;

        public string ImageSource
        {
            get { return "realdipphoto"; }
        }

        public ICommand BackArrowTapped
        {
            get { return new Command(BackArrowAsync); }
        }

        private async void BackArrowAsync(object obj)
        {
            // A page such as Selrinor.Clients.Core.Pages.SELRINOR.SelrinorSetupStep2Page has its
            // view model at Selrinor.Clients.Core.ViewModels.SELRINOR.SelrinorSetupStep2ViewModel.
            var viewModelType = Type.GetType(_callingpage.Replace(".Pages.", ".ViewModels.").Replace("Page", "ViewModel"));
            await NavigationService.NavigateToAsync(viewModelType);
        }

        public override Task InitializeAsync(object navigationData)
        {
            _callingpage = navigationData.ToString();
            return base.InitializeAsync(navigationData);
        }
    }
}
