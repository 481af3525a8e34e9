/*
 * Registers a renderer for ViewCell that adds nothing to ViewCellRenderer, so cells look exactly
 * as the base renderer draws them.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Selrinor.Clients.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ViewCell), typeof(TransparentViewCellRenderer))]
namespace Selrinor.Clients.Droid.Renderers
{
    public class TransparentViewCellRenderer : ViewCellRenderer
    {

    }
}
