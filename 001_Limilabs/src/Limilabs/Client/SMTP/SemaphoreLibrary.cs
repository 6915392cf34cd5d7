/*
 * Maps each connection key to a shared Semaphore that allows three connections; the map is static,
 * so every instance uses the same pools.
 */
using System.Collections.Concurrent;

namespace Limilabs.Client.SMTP
{
    class SemaphoreLibrary
    {
        public Semaphore ForPool(SmtpConnectionHashKey pool)
        {
            // The second check under the lock stops two threads from both creating a Semaphore for
            // the same key.
            if (Find(pool) is null)
                lock (LibraryLocker)
                    if (Find(pool) is null)
                        Pools[pool] = new Semaphore(3);

            return Find(pool)!;
        }

        public void ClearFor(SmtpConnectionHashKey pool)
        {
            lock (LibraryLocker)
                Pools[pool] = null;
        }

        static Semaphore? Find(SmtpConnectionHashKey pool)
        {
            return Pools.TryGetValue(pool, out var semaphore) ? semaphore : null;
        }

        static volatile object LibraryLocker = new();
        static readonly ConcurrentDictionary<SmtpConnectionHashKey, Semaphore?> Pools = new();
    }
}
