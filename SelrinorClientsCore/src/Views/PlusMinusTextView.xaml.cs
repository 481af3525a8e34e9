/*
 * Content view whose code-behind only loads its XAML layout and holds no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selrinor.Clients.Core.Views
{
    public partial class PlusMinusTextView : ContentView
    {
        public PlusMinusTextView()
        {
            InitializeComponent();
        }
    }
}
