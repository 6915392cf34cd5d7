using System;
using System.Threading;

namespace Limilabs.Client
{
    /// <summary>
    /// Held while one command talks to the server (ClientBase.BeRobust); disposing it lets the
    /// next command run. Disposing it twice releases once.
    /// </summary>
    internal sealed class CommandGuard : IDisposable
    {
        private SemaphoreSlim _lock;

        public CommandGuard(SemaphoreSlim taken)
        {
            _lock = taken;
        }

        public void Dispose()
        {
            Interlocked.Exchange(ref _lock, null)?.Release();
        }
    }
}
