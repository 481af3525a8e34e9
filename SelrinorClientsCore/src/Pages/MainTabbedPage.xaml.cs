/*
 * Code-behind for a tabbed page whose constructor only loads the XAML layout; no tabs are added in
 * code.
 */
using Selrinor.Clients.Core.Helpers;
using Selrinor.Clients.Core.Services;
using Selrinor.Clients.Core.ViewModels;
using Selrinor.Clients.Core.ViewModels.SELRINOR;
using Selrinor.Clients.Core.ViewModels.Base;
using Xamarin.Forms.Xaml;

using Xamarin.Forms;

namespace Selrinor.Clients.Core.Pages
{
    public partial class MainTabbedPage : TabbedPage
    {
        public MainTabbedPage()
        {
            InitializeComponent();
        }
    }
}
