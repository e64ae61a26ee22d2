// Stand-in for Mono.Android's Android.App: activities and their lifecycle, run on the main looper
// by a small activity manager (explicit intents start their activity; an implicit intent starts the
// activity whose [IntentFilter] matches it, else it is printed as "[intent] ..." and, if a result
// was asked for, answered Canceled); the application context; AlertDialog (prints "[dialog] ..."
// and answers as the setting CYVOVIK_DIALOG_ANSWER says: positive (default), negative or cancel);
// DownloadManager (really downloads the URL into the destination file); and Instrumentation, the
// host's handle on the main thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.OS;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string DataPath { get; set; }
        public string DataPathPrefix { get; set; }

        internal bool Matches(Intent intent)
        {
            var uri = intent.Data;
            return Actions.Contains(intent.Action) && uri != null
                && (DataScheme == null || DataScheme == uri.Scheme)
                && (DataHost == null || DataHost == uri.Host)
                && (DataPath == null || DataPath == uri.Path)
                && (DataPathPrefix == null || (uri.Path ?? "").StartsWith(DataPathPrefix, StringComparison.Ordinal));
        }
    }

    public class Application : Context
    {
        private static readonly Lazy<Application> context = new Lazy<Application>(() => new Application());

        /// <summary>The application context of the running app.</summary>
        public static new Context Context => context.Value;
    }

    public class Activity : Context
    {
        internal Activity caller;
        internal int requestCode = -1;
        internal Result resultCode = Result.Canceled;
        internal Intent resultData;
        internal bool resumed;

        public virtual Intent Intent { get; set; }

        public bool IsFinishing { get; internal set; }

        /// <summary>The view that has the focus: none on a headless screen.</summary>
        public Android.Views.View CurrentFocus => null;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public void StartActivityForResult(Intent intent, int requestCode) => ActivityManager.Start(intent, this, requestCode);

        public void StartActivityForResult(Intent intent, int requestCode, Bundle options) => ActivityManager.Start(intent, this, requestCode);

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void SetResult(Result resultCode, Intent data)
        {
            this.resultCode = resultCode;
            resultData = data;
        }

        public virtual void Finish()
        {
            if (!IsFinishing)
            {
                IsFinishing = true;
                ActivityManager.Finish(this);
            }
        }

        // The lifecycle, as the activity manager drives it.
        internal void PerformCreate(Bundle bundle) => OnCreate(bundle);
        internal void PerformStart() => OnStart();
        internal void PerformResume() { resumed = true; OnResume(); }
        internal void PerformPause() { resumed = false; OnPause(); }
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();
        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        internal void PerformActivityResult(int code, Result result, Intent data) => OnActivityResult(code, result, data);
    }

    /// <summary>
    /// Starts and finishes activities on the main looper, keeping the task's back stack. A new
    /// activity goes on top (the one below pauses and, if it was declared NoHistory, finishes);
    /// ReorderToFront brings an existing one back with OnNewIntent. A finished activity's result
    /// goes to the activity that started it for a result.
    /// </summary>
    internal static class ActivityManager
    {
        private static readonly List<Activity> stack = new List<Activity>();
        private static readonly Handler main = new Handler(Looper.MainLooper);

        internal static Activity Top => stack.LastOrDefault();

        public static void Start(Intent intent, Activity caller, int requestCode)
        {
            main.Post(() => Launch(intent, caller, requestCode));
        }

        internal static Activity Launch(Intent intent, Activity caller, int requestCode)
        {
            var type = intent.Component ?? Resolve(intent);
            if (type == null)
            {
                Console.WriteLine("[intent] " + intent);
                if (caller != null && requestCode >= 0)
                    caller.PerformActivityResult(requestCode, Result.Canceled, null);
                return null;
            }

            var top = Top;
            var existing = stack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
            if (existing != null && (intent.Flags & ActivityFlags.ReorderToFront) != 0)
            {
                if (existing != top)
                {
                    PauseTop(top);
                    stack.Remove(existing);
                    stack.Add(existing);
                }
                existing.PerformNewIntent(intent);
                if (!existing.resumed)
                    existing.PerformResume();
                return existing;
            }

            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.caller = caller;
            activity.requestCode = requestCode;
            PauseTop(top);
            stack.Add(activity);
            activity.PerformCreate(null);
            if (!activity.IsFinishing)
            {
                activity.PerformStart();
                activity.PerformResume();
            }
            return activity;
        }

        private static void PauseTop(Activity top)
        {
            if (top == null || top.IsFinishing)
                return;
            if (top.resumed)
                top.PerformPause();
            if (top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                top.Finish();
        }

        /// <summary>The activity whose intent filter matches an implicit intent, among the loaded assemblies.</summary>
        private static Type Resolve(Intent intent)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract
                    && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Matches(intent)));
        }

        public static void Finish(Activity activity)
        {
            main.Post(() =>
            {
                bool wasTop = activity == Top;
                if (activity.resumed)
                    activity.PerformPause();
                activity.PerformStop();
                activity.PerformDestroy();
                stack.Remove(activity);
                if (activity.caller != null && activity.requestCode >= 0)
                    activity.caller.PerformActivityResult(activity.requestCode, activity.resultCode, activity.resultData);
                var top = Top;
                if (wasTop && top != null && !top.resumed && !top.IsFinishing)
                    top.PerformResume();
            });
        }
    }

    /// <summary>
    /// The host's handle on the app, as Android's instrumentation gives a test: start an activity
    /// and run code on the main thread, each waiting for the main looper to settle. Work that the
    /// main thread hands elsewhere (HTTP, Task.Delay) is not a message yet: wait for its outcome with
    /// WaitUntil. Uncaught exceptions of the main thread are rethrown here.
    /// </summary>
    public class Instrumentation
    {
        private static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(30);

        /// <summary>Starts the activity the intent names or resolves, as a launcher does, and waits until it has settled.</summary>
        public Activity StartActivitySync(Intent intent)
        {
            Activity activity = null;
            RunOnMainSync(() => activity = ActivityManager.Launch(intent, null, -1));
            return activity;
        }

        /// <summary>Runs the action on the main thread, then waits for the main looper to go idle.</summary>
        public void RunOnMainSync(Action action)
        {
            System.Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    try { action(); }
                    catch (System.Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                throw error;
            WaitForIdleSync();
        }

        /// <summary>Waits until no message of the main looper is due or running (later timers aside).</summary>
        public void WaitForIdleSync()
        {
            var deadline = DateTime.UtcNow + DefaultTimeout;
            int idleChecks = 0;
            while (idleChecks < 3)
            {
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException("The main looper did not go idle");
                Thread.Sleep(10);
                idleChecks = Looper.MainLooper.IsIdle ? idleChecks + 1 : 0;
            }
            ThrowUncaught();
        }

        /// <summary>
        /// Waits until the condition, checked on the main thread after it goes idle, holds; false if
        /// it does not within the timeout (default 30 s).
        /// </summary>
        public bool WaitUntil(Func<bool> condition, TimeSpan? timeout = null)
        {
            var deadline = DateTime.UtcNow + (timeout ?? DefaultTimeout);
            while (true)
            {
                bool holds = false;
                RunOnMainSync(() => holds = condition());
                if (holds)
                    return true;
                if (DateTime.UtcNow > deadline)
                    return false;
                Thread.Sleep(20);
            }
        }

        private static void ThrowUncaught()
        {
            var uncaught = Looper.MainLooper.TakeUncaught();
            if (uncaught.Count > 0)
                throw new AggregateException("Uncaught on the main thread", uncaught);
        }
    }

    public class AlertDialog : Java.Lang.Object
    {
        private readonly Context context;
        private readonly string message;
        private readonly (string Text, EventHandler<DialogClickEventArgs> Handler) positive;
        private readonly (string Text, EventHandler<DialogClickEventArgs> Handler) negative;

        private AlertDialog(Builder builder)
        {
            context = builder.context;
            message = builder.message;
            positive = builder.positive;
            negative = builder.negative;
        }

        public event EventHandler CancelEvent;

        /// <summary>Prints the dialog, then presses the button the setting CYVOVIK_DIALOG_ANSWER names,
        /// or, for "cancel", dismisses it as the back key does.</summary>
        public void Show()
        {
            string answer = System.Environment.GetEnvironmentVariable("CYVOVIK_DIALOG_ANSWER");
            if (string.Equals(answer, "cancel", StringComparison.OrdinalIgnoreCase))
            {
                Console.WriteLine($"[dialog] {message} [{positive.Text}] [{negative.Text}] -> cancel");
                new Handler(Looper.MainLooper).Post(() => CancelEvent?.Invoke(this, EventArgs.Empty));
                return;
            }
            bool isNegative = string.Equals(answer, "negative", StringComparison.OrdinalIgnoreCase);
            var button = isNegative ? negative : positive;
            Console.WriteLine($"[dialog] {message} [{positive.Text}] [{negative.Text}] -> {button.Text}");
            new Handler(Looper.MainLooper).Post(() =>
                button.Handler?.Invoke(this, new DialogClickEventArgs(isNegative ? -2 : -1)));
        }

        public class Builder : Java.Lang.Object
        {
            internal readonly Context context;
            internal string message;
            internal (string, EventHandler<DialogClickEventArgs>) positive;
            internal (string, EventHandler<DialogClickEventArgs>) negative;

            public Builder(Context context)
            {
                this.context = context;
            }

            public Builder SetMessage(string message)
            {
                this.message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                positive = (text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                negative = (text, handler);
                return this;
            }

            public AlertDialog Show()
            {
                var dialog = new AlertDialog(this);
                dialog.Show();
                return dialog;
            }
        }
    }

    public enum DownloadStatus
    {
        Pending = 1,
        Running = 2,
        Paused = 4,
        Successful = 8,
        Failed = 16
    }

    public enum DownloadVisibility
    {
        Visible = 0,
        VisibleNotifyCompleted = 1,
        Hidden = 2
    }

    /// <summary>
    /// Downloads each enqueued URL for real (HTTP GET) into the request's destination file; the
    /// status column moves from Pending to Running to Successful or Failed.
    /// </summary>
    public class DownloadManager : Java.Lang.Object
    {
        public const string ColumnStatus = "status";

        private static readonly DownloadManager instance = new DownloadManager();
        private static readonly HttpClient http = new HttpClient();
        private readonly Dictionary<long, DownloadStatus> downloads = new Dictionary<long, DownloadStatus>();
        private long nextId = 1;

        public static DownloadManager FromContext(Context context) => instance;

        public long Enqueue(Request request)
        {
            long id;
            lock (downloads)
            {
                id = nextId++;
                downloads[id] = DownloadStatus.Pending;
            }
            Task.Run(async () =>
            {
                Set(id, DownloadStatus.Running);
                try
                {
                    string path = request.Destination.Path;
                    using (var response = await http.GetAsync(request.Uri.ToString()))
                    {
                        response.EnsureSuccessStatusCode();
                        using (var file = System.IO.File.Create(path))
                            await response.Content.CopyToAsync(file);
                    }
                    Set(id, DownloadStatus.Successful);
                }
                catch (System.Exception e)
                {
                    Console.Error.WriteLine($"[download] {request.Uri}: {e.Message}");
                    Set(id, DownloadStatus.Failed);
                }
            });
            return id;
        }

        private void Set(long id, DownloadStatus status)
        {
            lock (downloads)
                downloads[id] = status;
        }

        public ICursor InvokeQuery(Query query)
        {
            var cursor = new MatrixCursor(new[] { ColumnStatus });
            lock (downloads)
            {
                foreach (var id in query.Ids)
                    if (downloads.TryGetValue(id, out var status))
                        cursor.AddRow(new object[] { (int)status });
            }
            return cursor;
        }

        public class Request : Java.Lang.Object
        {
            public Request(Android.Net.Uri uri)
            {
                Uri = uri;
            }

            internal Android.Net.Uri Uri { get; }
            internal Android.Net.Uri Destination { get; private set; }

            public Request SetDestinationUri(Android.Net.Uri uri)
            {
                Destination = uri;
                return this;
            }

            public Request SetNotificationVisibility(DownloadVisibility visibility) => this;
        }

        public class Query : Java.Lang.Object
        {
            internal long[] Ids { get; private set; } = new long[0];

            public Query SetFilterById(params long[] ids)
            {
                Ids = ids;
                return this;
            }
        }
    }
}
