// Stands in for Android namespaces the Droid code names in usings but takes nothing from
// (Android.Content.Res, Android.Graphics, .Graphics.Drawables, .Provider, .Util, .Net and Java.Lang).
namespace Android.Content.Res
{
    internal class Placeholder
    {
    }
}

namespace Android.Graphics
{
    internal class Placeholder
    {
    }
}

namespace Android.Graphics.Drawables
{
    internal class Placeholder
    {
    }
}

namespace Android.Provider
{
    internal class Placeholder
    {
    }
}

namespace Android.Util
{
    internal class Placeholder
    {
    }
}

namespace Android.Net
{
    internal class Placeholder
    {
    }
}

namespace Java.Lang
{
    internal class Placeholder
    {
    }
}
