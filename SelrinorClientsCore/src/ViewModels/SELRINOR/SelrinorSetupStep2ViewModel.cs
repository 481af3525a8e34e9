using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;

using Xamarin.Forms;
using FFImageLoading;

using Selrinor.Clients.Core.Services;
using Selrinor.Clients.Core.ViewModels.Base;
using Selrinor.Clients.Core.Enums;
using Selrinor.Clients.Core.Models;
using Selrinor.Clients.Core.Resources;
using Selrinor.Clients.Core.DataServices.Base;
using Selrinor.Clients.Core.Helpers;
using Plugin.Media.Abstractions;

using Plugin.Media;

namespace Selrinor.Clients.Core.ViewModels.SELRINOR
{
    /// <summary>
    /// Step two of setup. Continue goes straight to step 2b without a photo, and OpenCameraAsync is
    /// not bound to any command in this class.
    /// </summary>
    public class SelrinorSetupStep2ViewModel : ViewModelBase
    {

        private ISelrinorProfileService _arqprofileservice;
        private readonly IAnalyticsManager _analyticsmanager;

        public SelrinorSetupStep2ViewModel(ISelrinorProfileService arqprofsrvc, IAnalyticsManager analyticsmgr)
        {
            _arqprofileservice = arqprofsrvc;
            _analyticsmanager = analyticsmgr;
        }

        public ICommand NextTapped
        {
            get
            {
                return new Command(NextClickedAsync);
            }
        }

        public ICommand helpFAQTapped
        {
            get
            {
                return new Command(helpFAQClickedAsync);
            }
        }

        //skip for now moving straight to next page
        private async void NextClickedAsync(object obj)
        {
            await NavigationService.NavigateToAsync<SelrinorSetupStep2bViewModel>();

        }

        private async void helpFAQClickedAsync(object obj)
        {
            _analyticsmanager.TrackEvent(EventCategory.Application, "FAQ", "SelrinorSetupStep2Page");
            //need to pass data to viewmodel, pass current xamarin viewmodel
            await NavigationService.NavigateToAsync<SelrinorFAQViewModel>(Xamarin.Forms.Application.Current.MainPage.GetType().ToString());
        }

        private async void OpenCameraAsync(object obj)
        {
            // The profile is fetched before the photo is taken. Cancelling the camera returns
            // early and leaves the profile unchanged.
            ORMUserProfile arqprofile = _arqprofileservice.GetInitializedSelrinorProfile();

            byte[] photoBytes;

            if (!DependencyService.Get<IPlatformSpecificInterface>().CheckIfSimulator())
            {
                //scaling it down is only available through iOS which is the choice we went with
                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    //if we don't use a jpeg format, we might need to flip the image view to look like after pic rotation
                    DefaultCamera = CameraDevice.Rear,
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium,
                    CompressionQuality = 30
                });

                // A null file means the user cancelled, so nothing is saved and no navigation
                // happens.
                if (file == null)
                    return;

                //needs to get back into byte array form with smaller filesize (but still larger than 16kbytes which is the memory limit for 128bit LE)
                using (var ms = new MemoryStream())
                {

                    // The photo is copied into memory before the file is disposed, since its
                    // stream cannot be read after disposal.
                    file.GetStream().CopyTo(ms);

                    file.Dispose();

                    photoBytes = ms.ToArray();



                }

            }
            else
            {
                //default to something in simulator
                photoBytes = new byte[100];
            }



            arqprofile.DipImage = photoBytes;
            _arqprofileservice.UpdateSelrinorProfile(arqprofile);



            await NavigationService.NavigateToAsync<SelrinorSetupStep2bViewModel>();
        }

        public override async Task InitializeAsync(object navigationData)
        {

            IsBusy = true;

            IsBusy = false;

        }

        public override async Task DeInitializeAsync()
        {

        }
    }
}
