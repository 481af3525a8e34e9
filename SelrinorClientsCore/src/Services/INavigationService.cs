/*
 * Contract for view-model-first navigation: initialize, go to a ViewModelBase given as a type
 * argument or a Type with an optional parameter, go back, or drop the last back-stack entry.
 */
using System;
using System.Threading.Tasks;
using Selrinor.Clients.Core.ViewModels.Base;
using Plugin.BLE.Abstractions.Extensions;

namespace Selrinor.Clients.Core.Services
{
    public interface INavigationService
    {
        Task InitializeAsync();
        Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase;
        Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase;
        Task NavigateToAsync(Type viewModelType);
        Task NavigateToAsync(Type viewModelType, object parameter);
        Task NavigateBackAsync();
        Task RemoveLastFromBackStackAsync();
    }

}
