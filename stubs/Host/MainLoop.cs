// Host stand-in: the device's main (UI) thread, as a single-thread loop that the caller pumps.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Argon.Host
{
    /// <summary>
    /// The SynchronizationContext of the app's code: work posted to it (continuations of async
    /// handlers, BeginInvokeOnMainThread, timer ticks) runs only when the owner pumps it, on the
    /// owner's thread, so a run is deterministic and exceptions of async void handlers come out of
    /// the pump.
    /// </summary>
    public sealed class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue =
            new BlockingCollection<(SendOrPostCallback, object)>();

        public int ThreadId { get; private set; } = Thread.CurrentThread.ManagedThreadId;

        public bool IsOnLoop => Thread.CurrentThread.ManagedThreadId == ThreadId;

        public void Adopt()
        {
            ThreadId = Thread.CurrentThread.ManagedThreadId;
            SetSynchronizationContext(this);
        }

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsOnLoop)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Exception error = null;
                Post(_ => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } }, null);
                done.Wait();
                if (error != null)
                    throw error;
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs one posted item, waiting up to <paramref name="wait"/> for one.</summary>
        public bool RunOne(TimeSpan wait)
        {
            if (!queue.TryTake(out var item, wait))
                return false;
            item.callback(item.state);
            return true;
        }

        /// <summary>Runs what is queued now and whatever that queues, until nothing is left.</summary>
        public void Drain()
        {
            while (RunOne(TimeSpan.Zero)) { }
        }
    }
}
