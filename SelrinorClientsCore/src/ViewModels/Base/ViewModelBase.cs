/*
 * Base for view models: supplies the navigation service from the locator, an IsBusy flag, and
 * no-op initialize and deinitialize hooks that NavigationService calls around each page swap.
 */
using System.Threading.Tasks;
using Selrinor.Clients.Core.Services;

namespace Selrinor.Clients.Core.ViewModels.Base
{
    public abstract class ViewModelBase : ExtendedBindableObject
    {
        protected readonly INavigationService NavigationService;

		private bool _isBusy;

		public bool IsBusy
		{
			get { return _isBusy; }
			set
			{
				// The change is raised on every set, even when the value is unchanged.
				_isBusy = value;
				RaisePropertyChanged(() => IsBusy);
			}
		}

        public ViewModelBase()
        {
            NavigationService = ViewModelLocator.Instance.Resolve<INavigationService>();
        }

        public virtual Task InitializeAsync(object navigationData)
        {
            return Task.FromResult(false);
        }

        public virtual Task DeInitializeAsync()
        {
            return Task.FromResult(false);
        }
    }
}
