// Stands in for Android.Views, Android.Widget and Android.Runtime: the native views the platform
// hands to renderers and effects. A button prints its all-caps setting.
using System;
using Android.Content;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0
    }

    public class View
    {
        public View()
        {
        }

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; internal set; }

        protected virtual void OnWindowVisibilityChanged([Android.Runtime.GeneratedEnum] ViewStates visibility)
        {
        }

        internal void DispatchWindowVisibilityChanged(ViewStates visibility)
        {
            OnWindowVisibilityChanged(visibility);
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup()
        {
        }

        public ViewGroup(Context context) : base(context)
        {
        }
    }
}

namespace Android.Widget
{
    public class Button : Android.Views.View
    {
        public Button(Context context) : base(context)
        {
        }

        public string Text { get; set; }

        /// <summary>
        /// Only prints the text and the flag, unlike Android, where this setting makes the button
        /// show its text in capitals.
        /// </summary>
        public void SetAllCaps(bool allCaps)
        {
            Console.WriteLine("[button] " + Text + " all-caps " + allCaps);
        }
    }
}
