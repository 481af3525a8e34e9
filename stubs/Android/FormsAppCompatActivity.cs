// Stands in for Xamarin.Forms.Platform.Android's FormsAppCompatActivity: it loads and starts the
// Xamarin.Forms application and shows its MainPage. Showing a page prints it, makes the renderer
// registered for it (which sees its window become visible) and attaches the exported platform
// effects of the page's elements to native view stand-ins.
using System;
using System.Linq;
using Android.Views;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.Support.V7.App.AppCompatActivity
    {
        private Page _page;
        private PageRenderer _renderer;

        protected void LoadApplication(Application application)
        {
            Application.Current = application;
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    ShowPage(application.MainPage);
            };
            if (application.MainPage != null)
                ShowPage(application.MainPage);
            application.SendStart();
        }

        private void ShowPage(Page page)
        {
            if (_page != null)
            {
                _page.DescendantAdded -= OnDescendantAdded;
                if (_page is CarouselPage shown)
                    shown.CurrentPageChanged -= OnSlideChanged;
                foreach (var element in Tree(_page))
                    element.EffectControlProvider = null;
                _page.SendDisappearing();
            }
            _page = page;
            _renderer = null;
            if (page == null)
                return;

            Console.WriteLine("[page] " + page.GetType().Name);
            // The renderer exported for the page's type or its nearest base type.
            var rendererType = Internals.Registrar.Registered.GetHandlerType(page.GetType());
            if (rendererType != null && typeof(PageRenderer).IsAssignableFrom(rendererType))
            {
                _renderer = (PageRenderer)Activator.CreateInstance(rendererType);
                _renderer.Context = this;
                _renderer.DispatchWindowVisibilityChanged(ViewStates.Visible);
            }
            foreach (var element in Tree(page))
                AttachEffects(element);
            page.DescendantAdded += OnDescendantAdded;
            if (page is CarouselPage carousel)
                carousel.CurrentPageChanged += OnSlideChanged;
            page.SendAppearing();
        }

        private static Element[] Tree(Element root)
        {
            return new[] { root }.Concat(((IElementController)root).Descendants()).ToArray();
        }

        /// <summary>
        /// Elements added after the page is shown (templated slides, generated buttons) get theirs
        /// when they arrive.
        /// </summary>
        private void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            AttachEffects(e.Element);
        }

        private void AttachEffects(Element element)
        {
            if (element.EffectControlProvider == null)
                element.EffectControlProvider = new NativeView(this, element);
        }

        private void OnSlideChanged(object sender, EventArgs e)
        {
            var carousel = (CarouselPage)sender;
            Console.WriteLine("[slide] " + carousel.Children.IndexOf(carousel.CurrentPage));
        }

        /// <summary>
        /// The native view behind one element, made when a platform effect is attached to it: a
        /// button for a Button, a plain view otherwise.
        /// </summary>
        private class NativeView : IEffectControlProvider
        {
            private readonly global::Android.Content.Context _context;
            private readonly Element _element;

            public NativeView(global::Android.Content.Context context, Element element)
            {
                _context = context;
                _element = element;
            }

            public void RegisterEffect(Effect effect)
            {
                if (effect is PlatformEffect platformEffect)
                {
                    platformEffect.SetContainer(new ViewGroup(_context));
                    platformEffect.SetControl(_element is Button button ? new global::Android.Widget.Button(_context) { Text = button.Text } : new global::Android.Views.View(_context));
                }
            }
        }
    }
}
