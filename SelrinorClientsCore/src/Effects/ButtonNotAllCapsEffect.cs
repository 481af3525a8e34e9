/*
 * Xamarin.Forms routing effect, resolved to the platform effect registered as
 * Selrinor.ButtonNotAllCapsEffect.
 */
using Xamarin.Forms;

namespace Selrinor.Clients.Core.Effects
{
    public class ButtonNotAllCapsEffect : RoutingEffect
    {
        public ButtonNotAllCapsEffect() : base("Selrinor.ButtonNotAllCapsEffect")
        {
        }
    }
}
