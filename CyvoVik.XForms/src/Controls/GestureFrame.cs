/*
 * A Frame that exposes tap, swipe, horizontal-scroll and unfocus gestures as events but detects
 * none of them itself: each public On method only raises its matching event, if it has
 * subscribers, with this frame as sender and null args.
 */
using System;
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls
{
	public class GestureFrame : Frame
	{
		public event EventHandler Tap;
		public event EventHandler SwipeDown;
		public event EventHandler SwipeTop;
		public event EventHandler SwipeLeft;
		public event EventHandler SwipeRight;
		public event EventHandler<float> ScrollX;
		public event EventHandler ScrollXEnded;

		public event EventHandler GestureUnfocused;

		public void OnTap()
		{
			Tap?.Invoke(this, null);
		}

		public void OnSwipeDown()
		{
			SwipeDown?.Invoke(this, null);
		}

		public void OnSwipeTop()
		{
			SwipeTop?.Invoke(this, null);
		}

		public void OnSwipeLeft()
		{
			SwipeLeft?.Invoke(this, null);
		}

		public void OnSwipeRight()
		{
			SwipeRight?.Invoke(this, null);
		}

		public void OnScrollX(float distance)
		{
			// Passes the scroll distance as the event value instead of event args.
			ScrollX?.Invoke(this, distance);
		}

		public void OnScrollXEnded()
		{
			ScrollXEnded?.Invoke(this, null);
		}

		public void OnUnfocused()
		{
			GestureUnfocused?.Invoke(this, null);
		}
	}
}
