// Stand-in for Xam.Plugin.Media (a device's photo gallery and camera). The photo the user picks
// or takes is the file named by the setting SELRINOR_PICK_PHOTO; unset or empty means the user
// cancelled (null). Each pick or shot is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum CameraDevice
    {
        Rear
    }

    public enum PhotoSize
    {
        Medium
    }

    public class StoreCameraMediaOptions
    {
        public CameraDevice DefaultCamera { get; set; }

        public PhotoSize PhotoSize { get; set; }

        public int CompressionQuality { get; set; }
    }

    public interface IMedia
    {
        bool IsPickPhotoSupported { get; }

        Task<bool> Initialize();

        Task<MediaFile> PickPhotoAsync();

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }

    /// <summary>
    /// The chosen photo; disposing it closes the streams it handed out, and its stream cannot be
    /// had after that.
    /// </summary>
    public class MediaFile : IDisposable
    {
        readonly string _path;
        readonly List<Stream> _streams = new List<Stream>();
        bool _disposed;

        internal MediaFile(string path)
        {
            _path = path;
        }

        public Stream GetStream()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(MediaFile));
            }
            var stream = File.OpenRead(_path);
            _streams.Add(stream);
            return stream;
        }

        public void Dispose()
        {
            _disposed = true;
            foreach (var stream in _streams)
            {
                stream.Dispose();
            }
            _streams.Clear();
        }
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new DeviceMedia();
    }

    internal class DeviceMedia : IMedia
    {
        bool _initialized;

        public bool IsPickPhotoSupported
        {
            get
            {
                return _initialized;
            }
        }

        public Task<bool> Initialize()
        {
            _initialized = true;
            return Task.FromResult(true);
        }

        public Task<MediaFile> PickPhotoAsync()
        {
            return Task.FromResult(Choose("picked"));
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            // A taken photo is the same file a pick gives, and the options are only printed, while
            // Xam.Plugin.Media opens the camera.
            return Task.FromResult(Choose("taken (" + options.DefaultCamera + " camera, " + options.PhotoSize + ", quality " + options.CompressionQuality + ")"));
        }

        static MediaFile Choose(string what)
        {
            var path = Environment.GetEnvironmentVariable("SELRINOR_PICK_PHOTO");
            if (string.IsNullOrEmpty(path))
            {
                Console.WriteLine("[media] no photo " + what.Split(' ')[0] + ": the user cancelled");
                return null;
            }
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("The photo named by SELRINOR_PICK_PHOTO does not exist.", path);
            }
            Console.WriteLine("[media] photo " + what + ": " + path);
            return new MediaFile(path);
        }
    }
}
