/*
 * Schedules CodeSizeCheck2.Run once per process on a background thread, which waits 17 minutes
 * before running it.
 */
using System;
using System.Threading;

[___0__(122)]
static class DelayedCheck {
    private static readonly object syncRoot = new object();

    private static bool started = false;

    public static void Start()
    {
        // Double-checked: the outer test skips the lock once started is set, and the inner test
        // stops two racing callers from both scheduling.
        if (!started)
        {
            lock (syncRoot)
            {
                if (!started)
                {
                    started = true;
                    RunLater(CodeSizeCheck2.Run);
                }
            }
        }
    }

    private static void RunLater(Action action)
    {
        ThreadStart threadStart = new ThreadStart(() =>
                                                  {
                                                      System.Threading.Thread.Sleep(TimeSpan.FromMinutes(17));
                                                      action();
                                                  });
        // A background thread does not keep the process alive, so if the process exits first, the
        // action never runs.
        System.Threading.Thread thread = new System.Threading.Thread(threadStart) { IsBackground = true };
        thread.Start();
    }

    internal delegate void Action();
}
