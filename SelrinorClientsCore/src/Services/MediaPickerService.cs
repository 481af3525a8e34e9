/*
 * Lets the user pick one photo and returns its whole content as a Base64 string. The result stays
 * null when photo picking is unsupported or the user cancels, so callers must handle null.
 */
using Selrinor.Clients.Core.Services.Interfaces;
using Plugin.Media;
using System;
using System.IO;
using System.Threading.Tasks;


namespace Selrinor.Clients.Core.Services
{
	public class MediaPickerService : IMediaPickerService
	{
		public async Task<string> PickImageAsBase64String()
		{

			string base64Str = null;


			await CrossMedia.Current.Initialize();

			if (CrossMedia.Current.IsPickPhotoSupported)
			{

				var mediaFile = await CrossMedia.Current.PickPhotoAsync();
				if (mediaFile == null)
					return base64Str;

				using (mediaFile)
				using (Stream mediaStream = mediaFile.GetStream())
				{
				//here you have the stream of the selected image,
				//base64Str will contain selected image as base64 string

					using (MemoryStream memStream = new MemoryStream())
					{
                        // The stream is copied into memory first because Convert.ToBase64String
                        // needs the complete byte array.
                        await mediaStream.CopyToAsync(memStream);
						byte[] bytes = memStream.ToArray();
						base64Str = Convert.ToBase64String(bytes);
					}

				}

			}
			return base64Str;

		}
	}
}
