// Stand-in for Mono.Android's Android.OS: Bundle, the device's build version (Android 10, API 29),
// its storage folders (under the stand-in's data folder), and the main thread: Looper.MainLooper is
// one thread of its own that runs the messages posted to it in order (due time, then posting order),
// with a SynchronizationContext that sends every await back to it, as Android's UI thread does.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static Bundle Empty => new Bundle();

        public void PutString(string key, string value) => values[key] = value;

        internal void Put(string key, object value) => values[key] = value;

        internal bool TryGet(string key, out object value) => values.TryGetValue(key, out value);

        internal void Remove(string key) => values.Remove(key);

        internal IEnumerable<KeyValuePair<string, object>> Entries => values;
    }

    public enum BuildVersionCodes
    {
        M = 23,
        Q = 29
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    public static class Environment
    {
        public static string DirectoryDownloads => "Download";

        /// <summary>The shared storage ("/sdcard"): the folder sdcard of the data folder, with its Download folder.</summary>
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                Device.Folder("sdcard", DirectoryDownloads);
                return new Java.IO.File(Device.Folder("sdcard"));
            }
        }

        /// <summary>The app holds all-files access on this device.</summary>
        public static bool IsExternalStorageManager => true;
    }

    public interface IBinder : Android.Runtime.IJavaObject
    {
    }

    internal sealed class Binder : Java.Lang.Object, IBinder
    {
    }

    /// <summary>
    /// A thread's message loop. Only the main looper exists here; it starts its thread on first use.
    /// Messages that throw are reported on stderr ("[main] uncaught ...") and kept for
    /// Android.App.Instrumentation, which rethrows them to the host; the loop goes on.
    /// </summary>
    public sealed class Looper
    {
        private static readonly Lazy<Looper> main = new Lazy<Looper>(() => new Looper("main"));

        private readonly object gate = new object();
        private readonly List<(DateTime Due, long Seq, Action Action)> queue = new List<(DateTime, long, Action)>();
        private readonly List<System.Exception> uncaught = new List<System.Exception>();
        private long seq;
        private bool running;

        private Looper(string name)
        {
            Thread = new Thread(Loop) { Name = name, IsBackground = true };
            Thread.Start();
        }

        public static Looper MainLooper => main.Value;

        public static Looper MyLooper() => main.IsValueCreated && main.Value.IsCurrentThread ? main.Value : null;

        public Thread Thread { get; }

        public bool IsCurrentThread => System.Threading.Thread.CurrentThread == Thread;

        internal void Post(Action action, TimeSpan delay)
        {
            lock (gate)
            {
                queue.Add((DateTime.UtcNow + delay, seq++, action));
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>True when no message is due now and none is running (later timers do not count).</summary>
        internal bool IsIdle
        {
            get
            {
                lock (gate)
                {
                    var now = DateTime.UtcNow;
                    return !running && !queue.Exists(m => m.Due <= now);
                }
            }
        }

        internal List<System.Exception> TakeUncaught()
        {
            lock (gate)
            {
                var list = new List<System.Exception>(uncaught);
                uncaught.Clear();
                return list;
            }
        }

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
            while (true)
            {
                Action action;
                lock (gate)
                {
                    running = false;
                    while (true)
                    {
                        if (queue.Count > 0)
                        {
                            int next = 0;
                            for (int i = 1; i < queue.Count; i++)
                                if (queue[i].Due < queue[next].Due || (queue[i].Due == queue[next].Due && queue[i].Seq < queue[next].Seq))
                                    next = i;
                            var wait = queue[next].Due - DateTime.UtcNow;
                            if (wait <= TimeSpan.Zero)
                            {
                                action = queue[next].Action;
                                queue.RemoveAt(next);
                                running = true;
                                break;
                            }
                            Monitor.Wait(gate, wait);
                        }
                        else
                        {
                            Monitor.Wait(gate);
                        }
                    }
                }
                try
                {
                    action();
                }
                catch (System.Exception e)
                {
                    Console.Error.WriteLine("[main] uncaught " + e);
                    lock (gate)
                        uncaught.Add(e);
                }
            }
        }

        private sealed class LooperSynchronizationContext : SynchronizationContext
        {
            private readonly Looper looper;

            public LooperSynchronizationContext(Looper looper)
            {
                this.looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state), TimeSpan.Zero);

            public override void Send(SendOrPostCallback d, object state)
            {
                if (looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    System.Exception error = null;
                    looper.Post(() =>
                    {
                        try { d(state); }
                        catch (System.Exception e) { error = e; }
                        finally { done.Set(); }
                    }, TimeSpan.Zero);
                    done.Wait();
                    if (error != null)
                        throw error;
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler : Java.Lang.Object
    {
        private readonly Looper looper;

        public Handler(Looper looper)
        {
            this.looper = looper;
        }

        public bool Post(Action action)
        {
            looper.Post(action, TimeSpan.Zero);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            looper.Post(action, TimeSpan.FromMilliseconds(Math.Max(0, delayMillis)));
            return true;
        }
    }
}
