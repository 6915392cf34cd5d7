/*
 * Runs the IMAP IDLE cycle in a blocking form (Idle) and an async form (IdleAsync). Each round
 * sends the idle command, extends the receive timeout, starts a worker that sends DONE, and reads
 * the idle response. The worker sends DONE when stopSignal is set or the timeout elapses. Stop()
 * or OnResponse can set stopSignal and change state to __00_0____0.__0. That ends the loop after
 * the current round. A round that merely times out leaves state at __00_0____0.__, so a new IDLE
 * is issued.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Limilabs.Client.IMAP;
using Limilabs.Mail;

internal class IdleHandler
{
    /// <summary>
    /// Connection driven by every step; the done worker also writes to it from another thread.
    /// </summary>
    private readonly Imap imap;
    /// <summary>
    /// Shared between the reading thread, the done worker, Stop and OnResponse; the idle loop
    /// repeats only while it equals __00_0____0.__.
    /// </summary>
    private __00_0____0 state;
    /// <summary>
    /// Receive timeout captured by ExtendReceiveTimeout and put back by RestoreReceiveTimeout; it
    /// is valid only after the first call in a round.
    /// </summary>
    private TimeSpan savedReceiveTimeout;
    private Task doneTask;
    private Thread doneThread;
    /// <summary>
    /// Wakes the done worker early; it is reset at the start of each round and set by Stop,
    /// OnResponse and WaitForDone.
    /// </summary>
    private readonly ManualResetEvent stopSignal = new ManualResetEvent(false);

    public IdleHandler(Imap imap)
    {
        this.imap = imap;
    }

    internal void Idle(TimeSpan timeout)
    {
        try
        {
            this.imap.CurrentFolder.__0_();
            do
            {
                // Reset at the top of every round, so a stop requested in an earlier round is only
                // honoured if it happened before the loop condition was checked.
                this.state = __00_0____0.__;
                var imapResponse = this.imap.__0____(____00._0(""));
                // If the command's response fails this check, the idle is ended at once and its
                // tagged response is read, without starting a worker.
                if (!new __000_0__00(imapResponse)._0()._0())
                {
                    this.imap.____(____00._0("UhLqavxbTrBMOuHbojHT1w=="));
                    this.imap.ReceiveResponse(imapResponse.Tag);
                    return;
                }
                // Must come before the worker starts, because the worker restores
                // savedReceiveTimeout and would otherwise restore a stale value.
                this.ExtendReceiveTimeout(timeout);
                this.StartDoneThread(timeout);
                try
                {
                    var idleResponse = this.imap.___00_0(imapResponse.Tag);
                    // Each response during the idle goes to OnResponse, which may end the idle
                    // early.
                    idleResponse.__0__ = (Action)(() => this.OnResponse(idleResponse));
                    this.imap.___00__(idleResponse);
                }
                catch
                {
                    // Marks the round as failed before rethrowing; the finally still joins the
                    // worker so it does not outlive the round.
                    this.state = __00_0____0.___;
                    throw;
                }
                finally
                {
                    // Runs on success and on failure, so the DONE worker has always finished
                    // before the next round or before leaving.
                    this.WaitForDone();
                }
            }
            while (this.state == __00_0____0.__);
        }
        finally
        {
            // The outer finally restores the timeout and resets state even when a round threw.
            this.RestoreReceiveTimeout();
            this.state = __00_0____0._0;
            this.imap.CurrentFolder.___0();
        }
    }

    internal async Task IdleAsync(TimeSpan timeout)
    {
        try
        {
            this.imap.CurrentFolder.__0_();
            do
            {
                this.state = __00_0____0.__;
                // Async twin of Idle with the same round structure; here the commands are plain
                // "IDLE" and "DONE" literals.
                var imapResponse = await this.imap.___0__0_("IDLE");
                if (!new __000_0__00(imapResponse)._0()._0())
                {
                    await this.imap.__000("DONE");
                    await this.imap.ReceiveResponseAsync(imapResponse.Tag);
                    return;
                }
                this.ExtendReceiveTimeout(timeout);
                this.StartDoneTask(timeout);
                try
                {
                    var idleResponse = this.imap.___00_0(imapResponse.Tag);
                    idleResponse.__0__ = (Action)(() => this.OnResponse(idleResponse));
                    await this.imap.___0____(idleResponse).ConfigureAwait(false);
                }
                catch
                {
                    this.state = __00_0____0.___;
                    throw;
                }
                finally
                {
                    this.WaitForDone();
                }
            }
            while (this.state == __00_0____0.__);
        }
        finally
        {
            this.RestoreReceiveTimeout();
            this.state = __00_0____0._0;
            this.imap.CurrentFolder.___0();
        }
    }

    /// <summary>
    /// The worker waits on stopSignal for at most timeout, then restores the receive timeout. It
    /// sends DONE only when imap.___000 equals ______00__.__. Any exception is logged and
    /// swallowed, so a failed DONE never reaches the caller.
    /// </summary>
    private void StartDoneTask(TimeSpan timeout)
    {
        this.stopSignal.Reset();
        this.doneTask = Task.Run(async delegate
        {
            this.stopSignal.WaitOne(timeout);
            try
            {
                this.RestoreReceiveTimeout();
                if (this.imap.___000 == ______00__.__)
                {
                    await this.imap.__000("DONE");
                }
            }
            catch (Exception ex)
            {
                Log.___0(ex.ToString());
            }
        });
    }

    /// <summary>
    /// Thread-based counterpart of StartDoneTask. It is marked as a background thread so a blocked
    /// worker does not keep the process alive.
    /// </summary>
    private void StartDoneThread(TimeSpan timeout)
    {
        this.stopSignal.Reset();
        this.doneThread = new Thread(delegate
        {
            this.stopSignal.WaitOne(timeout);
            try
            {
                this.RestoreReceiveTimeout();
                if (this.imap.___000 == ______00__.__)
                {
                    this.imap.____("DONE");
                }
            }
            catch (Exception ex)
            {
                Log.___0(ex.ToString());
            }
        })
        {
            IsBackground = true
        };
        this.doneThread.Start();
    }

    /// <summary>
    /// Sets the signal so a still-waiting worker sends DONE immediately instead of sitting out the
    /// full timeout, then blocks until it ends and clears the reference.
    /// </summary>
    private void WaitForDone()
    {
        this.stopSignal.Set();
        this.doneTask?.Wait();
        this.doneTask = null;
        this.doneThread?.Join();
        this.doneThread = null;
    }

    /// <summary>
    /// Can be called from any thread. Because state is no longer __00_0____0.__, the loop ends
    /// after the current round instead of starting another.
    /// </summary>
    public void Stop()
    {
        this.state = __00_0____0.__0;
        this.stopSignal.Set();
    }

    /// <summary>
    /// Ignored unless an idle round is active. The round ends early when the response fails the
    /// first check or the second parser yields a non-empty result.
    /// </summary>
    public void OnResponse(ImapResponse response)
    {
        // check if we should stop idle earlier
        if (this.state == __00_0____0.__)
        {
            var stopResponse = new __000_0__00(response)._0();
            var hasChange = new __000__0_00(response)._0().Count > 0;
            if (!stopResponse._0() || hasChange)
            {
                this.state = __00_0____0.__0;
                this.stopSignal.Set();
            }
        }
    }

    /// <summary>
    /// Adds the idle duration to the existing timeout so a read blocked for the whole idle still
    /// has its usual allowance after DONE. For example, a 29-minute idle on a 1-minute timeout
    /// gives 30 minutes.
    /// </summary>
    private void ExtendReceiveTimeout(TimeSpan timeout)
    {
        this.savedReceiveTimeout = this.imap.ReceiveTimeout;
        this.imap.ReceiveTimeout = timeout + this.savedReceiveTimeout;
    }

    /// <summary>
    /// Called by the worker and again in the finally; the guard skips the reset when imap.___000 is
    /// ______00__.___.
    /// </summary>
    private void RestoreReceiveTimeout()
    {
        if (this.imap.___000 != ______00__.___)
        {
            this.imap.ReceiveTimeout = this.savedReceiveTimeout;
        }
    }
}
