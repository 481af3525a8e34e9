// Stand-in for Xamarin.FFImageLoading (image loading and caching): preloading a compiled resource
// reads the app's drawable <AppContext.BaseDirectory>/Resources/drawable/<name>.png into memory,
// and fails for a missing or non-PNG file.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace FFImageLoading
{
    public class ImageService
    {
        static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        readonly ConcurrentDictionary<string, byte[]> _memoryCache = new ConcurrentDictionary<string, byte[]>();

        public static ImageService Instance { get; } = new ImageService();

        public ImageLoadWork LoadCompiledResource(string resourceName)
        {
            return new ImageLoadWork(this, resourceName);
        }

        internal async Task PreloadAsync(string resourceName)
        {
            if (_memoryCache.ContainsKey(resourceName))
            {
                return;
            }
            var path = Path.Combine(AppContext.BaseDirectory, "Resources", "drawable", resourceName + ".png");
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("No drawable named " + resourceName + ".", path);
            }
            byte[] bytes;
            using (var file = File.OpenRead(path))
            using (var memory = new MemoryStream())
            {
                await file.CopyToAsync(memory);
                bytes = memory.ToArray();
            }
            // Only the PNG signature is checked, whereas FFImageLoading decodes the whole image,
            // so a damaged file that passes here would fail there.
            if (bytes.Length < PngSignature.Length || !bytes.Take(PngSignature.Length).SequenceEqual(PngSignature))
            {
                throw new InvalidDataException(path + " is not a PNG image.");
            }
            // Raw file bytes are cached here, not decoded images as in FFImageLoading.
            _memoryCache[resourceName] = bytes;
        }
    }

    public class ImageLoadWork
    {
        readonly ImageService _service;
        readonly string _resourceName;

        internal ImageLoadWork(ImageService service, string resourceName)
        {
            _service = service;
            _resourceName = resourceName;
        }

        public Task PreloadAsync()
        {
            return _service.PreloadAsync(_resourceName);
        }
    }
}
