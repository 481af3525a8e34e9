// Stand-in for Xamarin.FFImageLoading.Forms: CachedImage is a plain Xamarin.Forms Image; the two
// static switches App sets only change the real package's Android measuring and touch handling.
namespace FFImageLoading.Forms
{
    public class CachedImage : Xamarin.Forms.Image
    {
        public static bool FixedOnMeasureBehavior { get; set; }

        public static bool FixedAndroidMotionEventHandler { get; set; }
    }
}
