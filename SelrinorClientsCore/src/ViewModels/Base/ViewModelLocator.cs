using Selrinor.Clients.Core.DataServices;
using Selrinor.Clients.Core.DataServices.Base;
using Selrinor.Clients.Core.Helpers;
using Selrinor.Clients.Core.Services;
using Unity;
using Unity.Lifetime;
using Xamarin.Forms;

namespace Selrinor.Clients.Core.ViewModels.Base
{
    // Unity Configuration Information: http://msdn.microsoft.com/en-us/library/dn507460.aspx
    public class ViewModelLocator
    {
        /// <summary>
        /// The instance is created with the type, so every registration in the constructor exists
        /// before any caller can resolve through Instance.
        /// </summary>
        private static readonly ViewModelLocator _instance = new ViewModelLocator();

        private readonly IUnityContainer _unityContainer;

        /// <summary>
        /// Registration order matters. Each later RegisterInstance resolves services registered
        /// above it: AWSService needs IAnalyticsManager, BLEDeviceService needs IAWSService, and
        /// BLEScanService needs IBLEDeviceService.
        /// </summary>
        protected ViewModelLocator()
        {
            // Create IUnityContainer instance, create services, and register services
            _unityContainer = new UnityContainer();

            _unityContainer
                .RegisterType<IRequestProvider, RequestProvider>();

			// The object returned by InitWithId is what gets registered, so every consumer shares
			// that one initialized analytics instance.
			_unityContainer.RegisterInstance<IAnalyticsManager>(DependencyService.Get<IAnalyticsManager>().InitWithId("UA-XXXXXXXXX-X"));

            _unityContainer.RegisterInstance<ISelrinorProfileService>(new SelrinorProfileService());

			// A single NavigationService is registered, so the field in every view model refers to
			// the same object and the same page mappings.
			_unityContainer.RegisterInstance<INavigationService>(new NavigationService());
            _unityContainer.RegisterInstance<IAWSService>(new AWSService(_unityContainer.Resolve<IAnalyticsManager>()));
			_unityContainer.RegisterInstance<IBLEDeviceService>(new BLEDeviceService(_unityContainer.Resolve<IAWSService>(), _unityContainer.Resolve<IAnalyticsManager>()));
			_unityContainer.RegisterInstance<IBLEScanService>(new BLEScanService(_unityContainer.Resolve<IBLEDeviceService>(), _unityContainer.Resolve<IAnalyticsManager>()));
			

        }

        // Properties
        public static ViewModelLocator Instance
        {
            get { return _instance; }
        }

        //
        // Summary:
        //     Resolves a service from Unity
        //
        // Parameters:
        //   T:
        //     type to resolve from Unity
        //
        // Returns:
        //     a new service instance
        public T Resolve<T>()
        {
            // A type registered with RegisterInstance comes back as that same object on each call.
            // A concrete type with no registration is built new by Unity each time.
            return _unityContainer.Resolve<T>();
        }

        //
        // Summary:
        //     Resolves a service from Unity
        //
        // Parameters:
        //   type:
        //     type to resolve from Unity
        //
        // Returns:
        //     a new service instance
        public object Resolve(System.Type type)
        {
            return _unityContainer.Resolve(type);
        }

        // Methods
        //
        // Summary:
        //     Registers an existing instance of a service
        //
        // Parameters:
        //   T:
        //     type to register
        //
        //   instance:
        //     instance to register
        //
        // Type parameters:
        //   T:
        //     type of service
        public void Register<T>(T instance)
        {
            _unityContainer.RegisterInstance<T>(instance);
        }

        //
        // Summary:
        //     Registers a service instance.
        //
        // Parameters:
        //   T:
        //     Service type
        //
        //   TInterface:
        //
        // Type parameters:
        //   T:
        //     Service type
        //
        //   TInterface:
        //     Type of interface
        public void Register<TInterface, T>()
          where T : TInterface
        {
            // Without a lifetime manager, Unity builds a new T on every Resolve.
            _unityContainer.RegisterType<TInterface, T>();
        }
        // Summary:
        //     Registers a service instance as a singleton.
        //
        // Parameters:
        //   T:
        //     Service type
        //
        //   TInterface:
        //
        // Type parameters:
        //   T:
        //     Service type
        //
        //   TInterface:
        //     Type of interface
        public void RegisterSingleton<TInterface, T>()
          where T : TInterface
        {
            // ContainerControlledLifetimeManager keeps the first T it builds and returns it for
            // the life of the container.
            _unityContainer.RegisterType<TInterface, T>(new ContainerControlledLifetimeManager());
        }
    }
}
