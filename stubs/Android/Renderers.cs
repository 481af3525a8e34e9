// Stands in for the Xamarin.Forms Android renderer and effect base classes the Droid project
// derives from, and the attribute that exports a renderer.
using System;

namespace Xamarin.Forms.Platform.Android
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public class PageRenderer : global::Android.Views.ViewGroup
    {
    }

    public class ViewCellRenderer
    {
    }

    /// <summary>
    /// Control is the element's native view, Container the view that holds it.
    /// </summary>
    public abstract class PlatformEffect : PlatformEffect<global::Android.Views.ViewGroup, global::Android.Views.View>
    {
    }
}
