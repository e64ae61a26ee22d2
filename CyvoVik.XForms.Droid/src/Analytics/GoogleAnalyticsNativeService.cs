/*
 * Sends screen views, events and the user id both to Firebase Analytics and to a Google Analytics
 * tracker that exists only between TrackSessionStart and TrackSessionEnd. Every public method
 * locks the instance, so calls from different threads update the tracker and the last-screen field
 * one at a time. Firebase calls are queued to the UI thread and run after the lock is released,
 * while tracker hits are sent inline. If no session has been started, the tracker is null and only
 * Firebase receives data.
 */
using System;
using CyvoVik.XForms.Data.Interfaces.Analytics;
using Xamarin.Forms;
using Android.Gms.Analytics.HitBuilders;
using Android.Gms.Analytics;
using Firebase.Analytics;
using Android.Content;
using System.Collections.Generic;
using CyvoVik.XForms.Data.Interfaces.Platform;
using Android.App;
using Plugin.CurrentActivity;

namespace CyvoVik.XForms.Droid.Analytics
{
    public class GoogleAnalyticsNativeService : GoogleAnalyticsNativeServiceImpl
    {
        /// <summary>
        /// The shared Google Analytics instance and its tracker are created lazily by
        /// TrackSessionStart and disposed and nulled by TrackSessionEnd; every other method checks
        /// the tracker for null before using it.
        /// </summary>
        GoogleAnalytics mGA;
        Tracker mGATracker;
        /// <summary>
        /// Name of the last screen sent, used to drop repeated views of the same screen;
        /// TrackSessionEnd does not clear it.
        /// </summary>
        String lastScreenTracked;

        /// <summary>
        /// Creates the instance and the tracker only when they are missing, so a second call
        /// without TrackSessionEnd keeps the existing ones; the app version is read from the
        /// platform service only when the tracker is created.
        /// </summary>
        public override void TrackSessionStart()
        {
            lock (this)
            {

                if (mGA == null)
                {
                    mGA = GoogleAnalytics.GetInstance(Forms.Context);
                    // set the dispatch period in seconds
                    mGA.SetLocalDispatchPeriod(10);
                }
                if (mGATracker == null)
                {
                    mGATracker = mGA.NewTracker("UA-XXXXXXXX-X");
                    mGATracker.SetAppName("cyvoVik");
                    mGATracker.SetAppVersion(DependencyService.Get<IPlatformService>().AppVersion);
                }
            }
        }

        /// <summary>
        /// The Firebase user id is set later on the UI thread, while the tracker's "&amp;uid" field
        /// is set at once and only during an active session, so an id set before TrackSessionStart
        /// never reaches the tracker.
        /// </summary>
        public override void SetUserId(string userId)
        {
            lock (this)
            {
                Device.BeginInvokeOnMainThread(() =>
                                               {
                                                   FirebaseAnalytics.GetInstance(Android.App.Application.Context).SetUserId(userId);
                                               });

                if (mGATracker != null)
                {
                    mGATracker.Set("&uid", userId);
                }
            }


        }

        public override void TrackScreenView(string screen)
        {
            lock (this)
            {

                // A screen equal to the previous one is ignored by both backends: "Home" twice
                // sends one view, while "Home", "Search", "Home" sends three.
                if (lastScreenTracked == null || !lastScreenTracked.Equals(screen))
                {
                    Device.BeginInvokeOnMainThread(() =>
                                                   {

                                                       var analytics = FirebaseAnalytics.GetInstance(Android.App.Application.Context);
                                                       var activity = CrossCurrentActivity.Current.Activity;
                                                       // The screen name is used as both the screen name
                                                       // and the class override, and is reported against
                                                       // whichever activity is current when the queued
                                                       // action runs.
                                                       analytics.SetCurrentScreen(activity, screen, screen);

                                                   });
                    if (mGATracker != null)
                    {
                        mGATracker.SetScreenName(screen);
                        mGATracker.Send(new ScreenViewBuilder().Build());
                    }

                    // Recorded even when there is no tracker, so a repeat of this screen after a
                    // session starts is still skipped.
                    lastScreenTracked = screen;
                }
            }

        }

        /// <summary>
        /// Logs to Firebase with the category as the event name, and sends a category/action/label
        /// hit to the tracker when a session is active.
        /// </summary>
        public override void TrackEvent(string category, string action, string label)
        {
            lock (this)
            {

                Device.BeginInvokeOnMainThread(() =>
                                               {

                                                   var analytics = FirebaseAnalytics.GetInstance(Android.App.Application.Context);
                                                   var parameters = new Dictionary<string, string>
                                                   {
                                                       {"action", action},
                                                       { "label", label},
                                                   };
                                                   
                                                   var bundle = new Android.OS.Bundle();
                                                   foreach (var pair in parameters)
                                                   {
                                                       bundle.PutString(FirebaseAnalytics.Param.ItemId, pair.Key);
                                                       bundle.PutString(FirebaseAnalytics.Param.ItemName, pair.Value);
                                                   }
                                                   analytics.LogEvent(category, bundle);
                                               });

                if (mGATracker != null)
                {
                    var eb = new EventBuilder();
                    eb.SetCategory(category);
                    eb.SetAction(action);
                    eb.SetLabel(label);
                    mGATracker.Send(eb.Build());
                }
            }
        }

        /// <summary>
        /// Works like the three-argument overload and adds the value: Firebase gets it as a decimal
        /// string (42 becomes "42") and the tracker gets it as the numeric event value.
        /// </summary>
        public override void TrackEvent(string category, string action, string label, long value)
        {
            lock (this)
            {

                Device.BeginInvokeOnMainThread(() =>
                                               {

                                                   var analytics = FirebaseAnalytics.GetInstance(Android.App.Application.Context);
                                                   var parameters = new Dictionary<string, string>
                                                   {
                                                       {"action", action},
                                                       { "label", label},
                                                       {"value", value.ToString()}
                                                   };

                                                   var bundle = new Android.OS.Bundle();
                                                   foreach (var pair in parameters)
                                                   {
                                                       bundle.PutString(FirebaseAnalytics.Param.ItemId, pair.Key);
                                                       bundle.PutString(FirebaseAnalytics.Param.ItemName, pair.Value);
                                                   }
                                                   analytics.LogEvent(category, bundle);
                                               });

                if (mGATracker != null)
                {
                    var eb = new EventBuilder();
                    eb.SetCategory(category);
                    eb.SetAction(action);
                    eb.SetLabel(label);
                    eb.SetValue(value);
                    mGATracker.Send(eb.Build());
                }
            }
        }

        /// <summary>
        /// Disposes the tracker before the instance it came from and nulls both, so a later
        /// TrackSessionStart builds new ones.
        /// </summary>
        public override void TrackSessionEnd()
        {
            lock (this)
            {

                if (mGATracker != null)
                {
                    mGATracker.Dispose();
                    mGATracker = null;
                }
                if (mGA != null)
                {
                    mGA.Dispose();
                    mGA = null;
                }
            }
        }
    }
}
