/*
 * Takes a monitor lock on the object only if it is free, without waiting. Dispose releases it only
 * when HasLock shows it was taken, so a using block can skip work while the lock is busy.
 */
using System;
using System.Threading;

namespace telrara.Helpers
{
    public class TryLock : IDisposable
    {
        public bool HasLock { get; private set; }

        public TryLock(Object obj)
        {
            if (Monitor.TryEnter(obj))
            {
                HasLock = true;
                locked = obj;
            }
        }

        public void Dispose()
        {
            if (HasLock)
            {
                Monitor.Exit(locked);
                locked = null;
                HasLock = false;
            }
        }
        Object locked;
    }
}
