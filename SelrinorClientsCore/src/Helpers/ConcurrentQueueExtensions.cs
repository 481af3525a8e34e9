/*
 * Empties a ConcurrentQueue by calling TryDequeue until it fails, discarding every item it
 * removes.
 */
using System.Collections.Concurrent;

namespace Selrinor.Clients.Core.Helpers
{
    internal static class ConcurrentQueueExtensions
    {
        public static void Clear<T>(this ConcurrentQueue<T> queue)
        {
            T item;
            while (queue.TryDequeue(out item));
        }
    }
}
