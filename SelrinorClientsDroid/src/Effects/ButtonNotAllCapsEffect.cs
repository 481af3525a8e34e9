using System.ComponentModel;
using Android.Widget;
using Selrinor.Clients.Droid.Effects;
using Java.Lang;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ResolutionGroupName("Selrinor")]
[assembly: ExportEffect(typeof(ButtonNotAllCapsEffect), "ButtonNotAllCapsEffect")]
namespace Selrinor.Clients.Droid.Effects
{
    /// <summary>
    /// An effect/hack to allow a button to use normal case text
    /// </summary>
    public class ButtonNotAllCapsEffect : PlatformEffect
    {
        /// <summary>
        /// Turn off all-caps on the native button
        /// </summary>
        protected override void OnAttached()
        {
            (Control as Android.Widget.Button)?.SetAllCaps(false);
        }

        /// <summary>
        /// Unhook events
        /// </summary>
        protected override void OnDetached()
        {
        }

        /// <summary>
        /// Property has changed
        /// </summary>
        /// <param name="args">Property change args</param>
        protected override void OnElementPropertyChanged(PropertyChangedEventArgs args)
        {
            // Fire base method
            base.OnElementPropertyChanged(args);
        }
    }
}
