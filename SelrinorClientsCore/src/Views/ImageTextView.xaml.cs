/*
 * Code-behind whose only work is loading this view's XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selrinor.Clients.Core.Views
{
    public partial class ImageTextView : ContentView
    {
        public ImageTextView()
        {
            InitializeComponent();
        }
    }
}
