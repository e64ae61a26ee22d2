/*
 * Implements the ad service with an interstitial call that completes at once, without showing an
 * ad or invoking onPresentedAction.
 */
using System;
using CyvoVik.XForms.Data.Interfaces.Advertising;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Interfaces.Platform;
using Xamarin.Forms;
using CyvoVik.XForms.Data.Interfaces.Analytics;
using static CyvoVik.XForms.Data.Services;
using Android.Content;

namespace CyvoVik.XForms.Droid.Advertising
{
    public class AdService : IAdService
    {
        public async Task ShowIntersticial(Action onPresentedAction)
        {
            await Task.Delay(0);
        }
    }
}
