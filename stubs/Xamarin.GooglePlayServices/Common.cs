// Stand-in for Google Play services' client (Android.Gms.Common, .Common.Apis): a GoogleApiClient
// that connects at once (its callbacks' OnConnected runs on the main looper) and never fails.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public int ErrorCode { get; internal set; }

        /// <summary>
        /// Fixed false here; the real ConnectionResult reports true when the failure carries a
        /// pending intent the user can act on.
        /// </summary>
        public bool HasResolution => false;

        public void StartResolutionForResult(Activity activity, int requestCode) =>
            throw new IntentSender.SendIntentException();
    }
}

namespace Android.Gms.Common.Apis
{
    public class Api : Java.Lang.Object
    {
    }

    public class Statuses : Java.Lang.Object
    {
        internal Statuses(int statusCode)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; }

        /// <summary>Only a status that needs the user has a resolution; this device's never do.</summary>
        public void StartResolutionForResult(Activity activity, int requestCode) =>
            throw new IntentSender.SendIntentException();
    }

    public class GoogleApiClient : Java.Lang.Object
    {
        private readonly List<IConnectionCallbacks> callbacks;

        private GoogleApiClient(List<IConnectionCallbacks> callbacks)
        {
            this.callbacks = callbacks;
        }

        public void Connect()
        {
            new Handler(Looper.MainLooper).Post(() =>
            {
                foreach (var callback in callbacks)
                    callback.OnConnected(null);
            });
        }

        public interface IConnectionCallbacks : Android.Runtime.IJavaObject
        {
            void OnConnected(Bundle connectionHint);
            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener : Android.Runtime.IJavaObject
        {
            void OnConnectionFailed(ConnectionResult result);
        }

        public class Builder : Java.Lang.Object
        {
            private readonly List<IConnectionCallbacks> callbacks = new List<IConnectionCallbacks>();
            private bool autoManage;

            public Builder(Context context) { }

            public Builder AddApi(Api api) => this;

            public Builder AddApi<TOptions>(Api api, TOptions options) => this;

            public Builder AddConnectionCallbacks(IConnectionCallbacks listener)
            {
                callbacks.Add(listener);
                return this;
            }

            /// <summary>
            /// Drops the listener, so OnConnectionFailed is never called, unlike the real client,
            /// which calls it when connecting fails.
            /// </summary>
            public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener) => this;

            /// <summary>The client is connected for the activity's life: it connects when built.</summary>
            public Builder EnableAutoManage(Android.Support.V4.App.FragmentActivity activity, IOnConnectionFailedListener listener)
            {
                autoManage = true;
                return this;
            }

            public GoogleApiClient Build()
            {
                var client = new GoogleApiClient(callbacks);
                if (autoManage)
                    client.Connect();
                return client;
            }
        }
    }
}
