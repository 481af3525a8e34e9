using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Selrinor.Clients.Core.Models;
using Selrinor.Clients.Core.ViewModels.Base;
using Selrinor.Clients.Core.ViewModels.SELRINOR;
using Xamarin.Forms;

namespace Selrinor.Clients.Core.ViewModels
{
    /// <summary>
    /// Shows PageParameters.Uri; the back arrow returns to the page named by CallingPage and hands
    /// it PreviousCallingPage, so the FAQ page still knows the page that first opened it.
    /// </summary>
    public class UriWebViewModel : ViewModelBase
    {
        private PageParameters _parameters;

        private string _uri;
        public string Uri
        {
            get { return _uri; }
            set
            {
                _uri = value;
                RaisePropertyChanged(() => Uri);
            }
        }

        public ICommand BackArrowTapped
        {
            get { return new Command(BackArrowAsync); }
        }

        private async void BackArrowAsync(object obj)
        {
            // CallingPage is a page's class name, such as "SelrinorWelcomePage"; its view model
            // has the same name ending in ViewModel.
            var viewModelType = Type.GetType(typeof(SelrinorWelcomeViewModel).Namespace + "." + _parameters.CallingPage.Replace("Page", "ViewModel"));
            await NavigationService.NavigateToAsync(viewModelType, _parameters.PreviousCallingPage);
        }

        public override Task InitializeAsync(object navigationData)
        {
            _parameters = (PageParameters)navigationData;
            Uri = _parameters.Uri;
            return base.InitializeAsync(navigationData);
        }
    }
}
