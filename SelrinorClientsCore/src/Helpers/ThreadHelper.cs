using System;

namespace Selrinor.Clients.Core.Helpers
{
    /// <summary>
    /// Remembers the id of the UI thread, so code can tell whether it already runs on it.
    /// </summary>
    public static class ThreadHelper
    {
        private static int _mainthreadid;

        public static void Initialize(int mainThreadId)
        {
            _mainthreadid = mainThreadId;
        }

        public static bool IsOnMainThread
        {
            get { return Environment.CurrentManagedThreadId == _mainthreadid; }
        }
    }
}
