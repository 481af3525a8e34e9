/*
 * Content view whose code-behind only loads its XAML layout and holds no logic of its own.
 */
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Selrinor.Clients.Core.Views
{
    public partial class OnOffTextView : ContentView
    {
        public OnOffTextView()
        {
            InitializeComponent();
        }
    }
}
