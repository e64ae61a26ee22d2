/*
 * Gives a top-only page padding per platform: 20 on iOS, 25 on Android from API level 21 up, and 0
 * on any other platform or older Android, so API 19 gives 0.
 */
using static CyvoVik.XForms.Data.Services;

using Xamarin.Forms;

namespace CyvoVik.XForms.Utils
{
    public static class DeviceExtensions
    {
        private const int LOLLIPOP = 21;

        public static Thickness GetPaddingForOS()
        {
            if (Device.OS == TargetPlatform.iOS)
            {
                return new Thickness(0, 20, 0, 0);
            }
            else if (Device.OS == TargetPlatform.Android)
            {
                if (GetAndroidSDKVersion() >= LOLLIPOP)
                    return new Thickness(0, 25, 0, 0);
            }


            return new Thickness(0);
        }

        private static int GetAndroidSDKVersion()
        {
            return PlatformService.AndroidSDKVersion;
        }
    }
}
