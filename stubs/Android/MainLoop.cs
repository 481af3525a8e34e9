// Stands in for Android's main (UI) thread and its message queue: one thread that runs posted
// actions in order, with a SynchronizationContext so that awaits begun on it resume on it.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Android.OS
{
    public static class MainLoop
    {
        private static readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private static Thread _thread;

        public static bool IsMainThread
        {
            get { return Thread.CurrentThread == _thread; }
        }

        /// <summary>
        /// Starts the main thread once; later calls do nothing.
        /// </summary>
        public static void Start()
        {
            lock (_queue)
            {
                if (_thread != null)
                    return;
                _thread = new Thread(Loop) { Name = "main", IsBackground = true };
                _thread.Start();
            }
        }

        /// <summary>
        /// Queues an action for the main thread; after Quit nothing runs any more.
        /// </summary>
        public static void Post(Action action)
        {
            try
            {
                _queue.Add(action);
            }
            catch (InvalidOperationException)
            {
            }
        }

        public static void Quit()
        {
            _queue.CompleteAdding();
        }

        /// <summary>
        /// An exception escaping a posted action would end the app on a device; here it is printed
        /// and the loop goes on.
        /// </summary>
        private static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainLoopContext());
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Console.WriteLine("[exception] " + e);
                }
            }
        }

        private class MainLoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                MainLoop.Post(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
