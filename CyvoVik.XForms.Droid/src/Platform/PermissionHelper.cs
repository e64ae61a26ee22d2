/*
 * Requests Android permissions and waits for the answer, which MainActivity posts through
 * MessagingCenter. Each check subscribes for one message, then starts the permission request or
 * settings screen. It then blocks a pool thread on a ManualResetEventSlim until the handler has
 * stored the result, unsubscribed and set the event. Instance is the only instance because the
 * constructor is private.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Xamarin.Forms;

namespace CyvoVik.XForms.Droid.Platform
{
    public class PermissionHelper
    {
        PermissionHelper() { }
        public static PermissionHelper Instance { get; private set; } = new PermissionHelper();

        /// <summary>
        /// Returns at once when the app already has all-files access. Otherwise it opens the
        /// app-specific settings screen, falling back to the general one if starting the first
        /// throws, and waits for MainActivity to post the outcome as a bool.
        /// </summary>
        public async Task<bool> CheckExternalStorageManager()
        {
            if (Android.OS.Environment.IsExternalStorageManager)
            {
                return true;
            }

            bool result = false;
            var evt = new ManualResetEventSlim(false);
            MessagingCenter.Subscribe<MainActivity, bool>(this, "EXTERNAL_STORAGE_MANAGER_PERMISSION", (s, perm) =>
            {
                result = perm;
                MessagingCenter.Unsubscribe<MainActivity>(this, "EXTERNAL_STORAGE_MANAGER_PERMISSION");
                evt.Set();
            });

            try
            {
                Forms.Context.StartActivity(new Intent("android.settings.MANAGE_APP_ALL_FILES_ACCESS_PERMISSION"));
            }
            catch (Exception)
            {
                Forms.Context.StartActivity(new Intent("android.settings.MANAGE_ALL_FILES_ACCESS_PERMISSION"));
            }

            return await Task.Run(() =>
            {
                evt.Wait();
                return result;
            });
        }

        public async Task<bool> CheckPermission(string permission)
        {
            // Below Android 6.0, permissions are granted at install time, so there is nothing to
            // request.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                return true;
            }

            if (Forms.Context.CheckCallingOrSelfPermission(permission) != Permission.Denied)
            {
                return true;
            }

            bool result = false;
            var evt = new ManualResetEventSlim(false);
            var activity = (Activity)Forms.Context;
            MessagingCenter.Subscribe<MainActivity, string[]>(this, "PERMISSIONS", (s, perm) =>
            {
                // The answer is true only if the array sent by MainActivity contains the requested
                // permission.
                if (perm.Contains(permission))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
                MessagingCenter.Unsubscribe<MainActivity>(this, "PERMISSIONS");
                evt.Set();
            });

            // Request code 0 is used for every permission request made here.
            ActivityCompat.RequestPermissions(activity, new string[] { permission }, 0);

            return await Task.Run(() =>
            {
                evt.Wait();
                App.ResumeApplication();
                return result;
            });
        }
    }
}
