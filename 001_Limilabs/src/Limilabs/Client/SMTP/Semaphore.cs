/*
 * Limits and reuses the SMTP connections of one pool: at most cacheSize connections exist, idle
 * ones wait on a stack, and callers block until one is idle or a slot frees. Aquire pops an idle
 * connection or creates one while under the limit. Release either pushes a connection back or,
 * given null, frees its slot. Both paths then set the auto-reset event so that a waiting caller
 * rechecks. _cacheNumber counts every live connection, idle or in use.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Limilabs.Client.SMTP
{
    class Semaphore
    {
        readonly int _cacheSize;
        int _cacheNumber = 0;
        readonly Stack<Client.SMTP.Smtp> _cache;
        public int CacheNumber { get => _cacheNumber; set => _cacheNumber = value; }
        public Stack<Client.SMTP.Smtp> Cache => _cache;
        bool HasEnoughConnections => _cacheNumber < _cacheSize;

        bool IsCacheEmpty => Cache.Count == 0;

        readonly object _locker = new();
        readonly AutoResetEvent _resetEvent = new(true);

        public Semaphore(int cacheSize)
        {
            _cacheSize = cacheSize;
            _cache = new Stack<Client.SMTP.Smtp>();
        }

        public Client.SMTP.Smtp Aquire(Func<Client.SMTP.Smtp> newConnection)
        {
            while (true)
            {
                // These checks outside the lock only decide whether to wait; everything is checked
                // again under the lock, because another thread can take the slot or the connection
                // in between.
                if (IsCacheEmpty && HasEnoughConnections == false)
                    _resetEvent.WaitOne();

                lock (_locker)
                {
                    if (Cache.Count > 0)
                        return Cache.Pop();

                    if (HasEnoughConnections)
                    {
                        var connection = newConnection();
                        // The count rises only after newConnection returns, so a factory that
                        // throws does not use up a slot.
                        _cacheNumber++;
                        return connection;
                    }
                }
            }
        }

        public Client.SMTP.Smtp AquireExisting()
        {
            while (true)
            {
                if (IsCacheEmpty)
                    _resetEvent.WaitOne();

                //we can't use mutex here, because of recursion
                lock (_locker)
                {
                    if (Cache.Count > 0)
                        return Cache.Pop();
                }
            }
        }

        public void Release(Client.SMTP.Smtp? smtp)
        {
            lock (_locker)
            {
                // Null means the caller threw its connection away, so its slot becomes free for a
                // new one.
                if (smtp is null)
                    _cacheNumber--;
                else
                    Cache.Push(smtp);
            }

            // This wakes at most one waiter; with nobody waiting, the event stays signalled for
            // the next caller.
            _resetEvent.Set();
        }

        public void Clear()
        {
            lock (_locker)
            {
                while (IsCacheEmpty == false)
                {
                    //not removing it from cache or
                    //decreasing size here, because
                    //it will be done by
                    //the one who processes the release
                    var connection = AquireExisting();
                    // Errors while closing are swallowed, so the slot is still released and the
                    // loop moves on.
                    try
                    {
                        connection.Close();
                        connection.Dispose();
                    }
                    catch
                    {
                    }
                    Release(null);
                }
            }
        }
    }
}
