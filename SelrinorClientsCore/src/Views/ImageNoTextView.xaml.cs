/*
 * Code-behind whose only work is loading the view's XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selrinor.Clients.Core.Views
{
	public partial class ImageNoTextView : ContentView
	{
		public ImageNoTextView ()
		{
			InitializeComponent ();
		}
	}
}
