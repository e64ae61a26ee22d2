/*
 * Supplies Android device and app facts to shared code: OS name, app version, SDK level, a device
 * identifier, screen orientation, and paths for assets and the public Downloads folder. It also
 * downloads files and writes streams into Downloads, and can finish the activity. The telephony
 * manager and content resolver are taken once from the Forms context in the static constructor.
 * WebDownload uses DownloadManager and falls back to WebClient only when that path fails with an
 * exception other than DownloadFailedException.
 */
using System.Threading.Tasks;
using System.ComponentModel;
using System.Net;

using Android.Content;
using Android.OS;
using Android.Telephony;
using Android.Views;
using Android.Provider;
using Android.App;
using Android.Net;
using Android.Database;

using CyvoVik.XForms.Data.Interfaces.Platform;
using CyvoVik.XForms.Data.Platform;
using System;
using System.IO;
using System.Threading;
using Java.Interop;

namespace CyvoVik.XForms.Droid.Platform
{
    /// <summary>
    /// Android platform service should be injected as a singleton
    /// </summary>
    public class PlatformService : IPlatformService
    {
        /// <summary>
        /// Static, so it is captured once from the Forms context when the type is first used and
        /// shared by all instances.
        /// </summary>
        private static readonly TelephonyManager sTelephonyManager;
        private static readonly ContentResolver sContentResolver;
        static PlatformService()
        {
            sTelephonyManager = (TelephonyManager)Xamarin.Forms.Forms.Context.GetSystemService(Context.TelephonyService);
            sContentResolver = Xamarin.Forms.Forms.Context.ContentResolver;
        }
        public PlatformService()
        {
            Android.Content.Context context = Android.App.Application.Context;
            // VersionName of the installed package, read once for each instance.
            AppVersion = context.PackageManager.GetPackageInfo(context.PackageName, 0 /*zero means default*/).VersionName;
        }

        #region Device UID Support

        /// <summary>
        /// Because Telephonymanager might be needed permission READ_PHONE_STATE then Android 10 behaves differently
        /// https://stackoverflow.com/questions/40789773/how-to-get-device-imei-from-android-api
        /// TelephonyManager should be retrieved from Application.Context
        /// </summary>
        /// <returns>Device UID</returns>
        private string GetUUID()
        {
            string imei = string.Empty;
            string simSerialNumber = string.Empty;

            // IMEI and SIM serial are read only below API level Q. From Q on, both stay empty
            // strings, so only ANDROID_ID varies the result.
            if (sTelephonyManager != null && Build.VERSION.SdkInt < BuildVersionCodes.Q)
            {
                if (!string.IsNullOrEmpty(sTelephonyManager.DeviceId))
                {
                    imei = sTelephonyManager.DeviceId;
                }
                if (!string.IsNullOrEmpty(sTelephonyManager.SimSerialNumber))
                {
                    simSerialNumber = sTelephonyManager.SimSerialNumber;
                }
            }

            // The most significant 64 bits come from the hash of ANDROID_ID. The least significant
            // bits combine the IMEI hash, shifted left by 32, with the SIM serial hash.
            var uuid = new Java.Util.UUID(Settings.Secure.GetString(sContentResolver, Settings.Secure.AndroidId).GetHashCode(), ((long)imei.GetHashCode() << 32) | simSerialNumber.GetHashCode());
            return uuid.ToString();
        }

        private string GetDefaultUUID()
        {
            // Changes on every call, because it is built from the current local time in ticks.
            return "anonymous_device_" + System.DateTime.Now.Ticks.ToString();
        }
        #endregion

        public string OS { get { return "Android"; } }

        public string AppVersion { get; private set; }

        /// <summary>
        /// With READ_PHONE_STATE granted, it returns the hash-based UUID. Otherwise it returns a
        /// new time-based anonymous id on each call.
        /// </summary>
        public async Task<string> GetDeviceUid()
        {
            if (await PermissionHelper.Instance.CheckPermission(Android.Manifest.Permission.ReadPhoneState))
            {
                //uuid retrieve when permission is granted
                return GetUUID();
            }

            //In other case an anonymous UUID is returned
            //WARNING: Anonymouse UUID isn't an immutable source identity (it can be altered when android phone permissions are changed)
            return GetDefaultUUID();
        }

        public int AndroidSDKVersion => (int)Build.VERSION.SdkInt;

        public DeviceOrientation GetOrientation()
        {
            // Rotation is measured against the display's natural orientation.
            var orientation = Android.App.Application.Context.GetSystemService("window").JavaCast<IWindowManager>().DefaultDisplay.Rotation;

            bool isLandScape = orientation == SurfaceOrientation.Rotation90 || orientation == SurfaceOrientation.Rotation270;

            // On tablets and desktops the rotation test is inverted, so Rotation0 there reports
            // Landscape and Rotation90 reports Portrait.
            if (Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Desktop || Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Tablet)
                isLandScape = !isLandScape;

            if (!isLandScape)
                return DeviceOrientation.Portrait;

            return DeviceOrientation.Landscape;
        }

        public string GetLocalPath(string relativePath)
        {
            //Bundles in Android are resolved by using file:///android_asset/
            return Path.Combine("file:///android_asset/", relativePath);
        }

        public string GetDownloadPath(string filename)
        {
            return Path.Combine(
                Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path,
                             Android.OS.Environment.DirectoryDownloads),
                filename);
        }

        public async Task WebDownload(string url, string filename)
        {
            // Set to 1 only when the DownloadManager path fails in a way that should trigger the
            // WebClient fallback.
            int errorWhileDownload = 0;
            try
            {
                var mngr = DownloadManager.FromContext(Android.App.Application.Context);
                var request = new DownloadManager.Request(Android.Net.Uri.Parse(url));

                request.SetDestinationUri(Android.Net.Uri.Parse("file:///" + GetDownloadPath(filename)));
                request.SetNotificationVisibility(DownloadVisibility.VisibleNotifyCompleted);
                long id = mngr.Enqueue(request);

                // Polls every 250 ms on a pool thread while the status is Pending, Paused or
                // Running. It ends on any other status.
                await Task.Run(async () =>
                {
                    DownloadManager.Query query = new DownloadManager.Query();
                    query.SetFilterById(id);
                    DownloadStatus status = DownloadStatus.Running;
                    do
                    {
                        await Task.Delay(250);
                        ICursor cursor = mngr.InvokeQuery(query);
                        if (cursor.MoveToNext())
                        {
                            status = (DownloadStatus)cursor.GetInt(cursor.GetColumnIndex(DownloadManager.ColumnStatus));
                        }
                        else
                        {
                            // If the query finds no row for this id, the download ends with
                            // DownloadFailedException.
                            throw new DownloadFailedException();
                        }
                    } while ((status == DownloadStatus.Pending) ||
                             (status == DownloadStatus.Paused) ||
                             (status == DownloadStatus.Running));

                    switch (status)
                    {
                        case DownloadStatus.Successful:
                            return;
                        case DownloadStatus.Failed:
                            throw new DownloadFailedException();
                        default:
                            throw new DownloadFailedException();
                    }
                });
            }
            catch (Exception ex) when (!(ex is DownloadFailedException))
            {
                // Reached only for exceptions other than DownloadFailedException. The filter lets
                // that exception propagate, so a download the manager reported as failed is not
                // retried with WebClient.
                errorWhileDownload = 1;
            }

            if (errorWhileDownload == 1)
            {
                Exception exception = null;
                var evt = new ManualResetEventSlim(false);
                //Fallback to WebClient Download
                using (var wc = new WebClient()
                {
                    Proxy = WebRequest.DefaultWebProxy
                })
                {

                    wc.DownloadFileCompleted += (object s, AsyncCompletedEventArgs e) =>
                    {
                        // e.Error is null when the download succeeded, so exception stays null.
                        exception = e.Error;
                        evt.Set();
                    };

                    wc.DownloadFileAsync(new System.Uri(url), GetDownloadPath(filename));

                    // DownloadFileAsync reports completion only through the event, so a pool
                    // thread blocks on evt until the handler sets it.
                    await Task.Run(() =>
                    {
                        evt.Wait();
                    });
                    if (exception != null)
                    {
                        throw exception;
                    }

                }
            }
        }

        /// <summary>
        /// File.Create replaces any existing file of that name in Downloads. The copy starts at the
        /// source stream's current position.
        /// </summary>
        public async Task WriteToDocuments(Stream stream, string filename)
        {
            FileStream file = null;
            try
            {
                var filepath = GetDownloadPath(filename);

                file = System.IO.File.Create(filepath);

                await stream.CopyToAsync(file);

                file.Close();
            }
            finally
            {
                file?.Close();
            }
        }

        /// <summary>
        /// Casts the Forms context to Activity and finishes that activity.
        /// </summary>
        public void TerminateApp()
        {
            ((Activity)Xamarin.Forms.Forms.Context).Finish();
        }
    }
}
