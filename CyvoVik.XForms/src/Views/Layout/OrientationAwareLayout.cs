/*
 * Stacks its children vertically inside a centered column whose width depends on device idiom and
 * orientation. One of four proportions is chosen (phone or tablet, landscape or portrait); a value
 * p above zero gives the column p/(p+2) of the width with 1/(p+2) left on each side, while zero or
 * less keeps the full width. LayoutChildren and OnSizeRequest both apply this narrowing, and
 * changing any proportion invalidates measurement so the layout is recomputed.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Data.Interfaces.Platform;

namespace CyvoVik.XForms.Views.Layout
{
	public class OrientationAwareLayout : Xamarin.Forms.Layout<View>
	{

		#region Properties
		/// <summary>
		/// Each proportion defaults to 0.0, meaning no narrowing; all four share
		/// LayoutPropertyChangedHandler.
		/// </summary>
		public static readonly BindableProperty PhonePortraitProportionProperty = BindableProperty.Create(nameof(OrientationAwareLayout.PhonePortraitProportion), typeof(double), typeof(OrientationAwareLayout), 0.0, BindingMode.OneWay, propertyChanged: OrientationAwareLayout.LayoutPropertyChangedHandler);
		public double PhonePortraitProportion
		{
			get { return (double)GetValue(PhonePortraitProportionProperty); }
			set { SetValue(PhonePortraitProportionProperty, value); }
		}

		public static readonly BindableProperty PhoneLandscapeProportionProperty = BindableProperty.Create(nameof(OrientationAwareLayout.PhoneLandscapeProportion), typeof(double), typeof(OrientationAwareLayout), 0.0, BindingMode.OneWay, propertyChanged: OrientationAwareLayout.LayoutPropertyChangedHandler);
		public double PhoneLandscapeProportion
		{
			get { return (double)GetValue(PhoneLandscapeProportionProperty); }
			set { SetValue(PhoneLandscapeProportionProperty, value); }
		}

		public static readonly BindableProperty TabletPortraitProportionProperty = BindableProperty.Create(nameof(OrientationAwareLayout.TabletPortraitProportion), typeof(double), typeof(OrientationAwareLayout), 0.0, BindingMode.OneWay, propertyChanged: OrientationAwareLayout.LayoutPropertyChangedHandler);
		public double TabletPortraitProportion
		{
			get { return (double)GetValue(TabletPortraitProportionProperty); }
			set { SetValue(TabletPortraitProportionProperty, value); }
		}

		public static readonly BindableProperty TabletLandscapeProportionProperty = BindableProperty.Create(nameof(OrientationAwareLayout.TabletLandscapeProportion), typeof(double), typeof(OrientationAwareLayout), 0.0, BindingMode.OneWay, propertyChanged: OrientationAwareLayout.LayoutPropertyChangedHandler);
		public double TabletLandscapeProportion
		{
			get { return (double)GetValue(TabletLandscapeProportionProperty); }
			set { SetValue(TabletLandscapeProportionProperty, value); }
		}

		#endregion

		static void LayoutPropertyChangedHandler(BindableObject bindable, object oldValue, object newValue)
		{
			OrientationAwareLayout layout = (OrientationAwareLayout)bindable;
			// Invalidating the measure makes the parent ask for a new size and lay the children
			// out again with the new proportion.
			layout.InvalidateMeasure();
		}


		protected override void LayoutChildren(double x, double y, double width, double height)
		{
			double nextChildY = y;
			// The left margin is added before the width is narrowed; both helpers read the same
			// proportion, so content plus two margins equals the full width. Example: width 400
			// and p 6 give x += 50 and width 300.
			x += width * GetPaddingProportion();
			width = width * GetContentProportion();

			foreach (View child in Children)
			{
				// Each child is measured at the column width with unlimited height and placed
				// directly below the previous one at its requested height.
				SizeRequest sizeRequest = child.GetSizeRequest(width, double.PositiveInfinity);
				LayoutChildIntoBoundingRegion(child, new Rectangle(x, nextChildY, width, sizeRequest.Request.Height));

				nextChildY = nextChildY + sizeRequest.Request.Height;
			}
		}

		protected override SizeRequest OnSizeRequest(double widthConstraint, double heightConstraint)
		{
			// An infinite width constraint is passed through unchanged, since a fraction of
			// infinity is still infinite.
			if (!double.IsInfinity(widthConstraint))
			{
				widthConstraint = widthConstraint * GetContentProportion();
			}

			double minWidth = 0.0;
			double requestWidth = 0.0;

			double requestHeight = 0.0;
			double minHeight = 0.0;

			foreach (View child in Children)
			{
				SizeRequest sizeRequest = child.GetSizeRequest(widthConstraint, double.PositiveInfinity);
				// Widths take the widest child while heights add up, matching the top-to-bottom
				// stacking in LayoutChildren.
				minWidth = Math.Max(minWidth, sizeRequest.Minimum.Width);
				requestWidth = Math.Max(requestWidth, sizeRequest.Request.Width);

				requestHeight += sizeRequest.Request.Height;
				minHeight += sizeRequest.Minimum.Height;
			}

			return new SizeRequest(new Size(requestWidth, requestHeight), new Size(minWidth, minHeight));
		}

		double GetContentProportion()
		{
			var orientation = PlatformService.GetOrientation();

			bool isPhone = false;

			// Unsupported counts as a phone; Tablet, Desktop, TV and any other idiom use the
			// tablet proportions.
			switch (Device.Idiom)
			{
				case TargetIdiom.Unsupported:
				case TargetIdiom.Phone:
					isPhone = true;
					break;
				case TargetIdiom.Tablet:
				case TargetIdiom.Desktop:
				case TargetIdiom.TV:
					isPhone = false;
					break;
				default:
					break;
			}

			var proportion = 0.0;
			if (isPhone)
			{
				// Any orientation other than Landscape uses the portrait value.
				if (orientation == DeviceOrientation.Landscape)
					proportion = PhoneLandscapeProportion;
				else
					proportion = PhonePortraitProportion;
			}
			else
			{

				if (orientation == DeviceOrientation.Landscape)
					proportion = TabletLandscapeProportion;
				else
					proportion = TabletPortraitProportion;
			}

			if (proportion > 0.0)
			{
				// p parts of content with one part of margin on each side: p 2 gives 2/4, half the
				// width.
				return proportion / (proportion + 2.0);
			}
			else
			{
				return 1.0;
			}
		}

		/// <summary>
		/// Must choose its proportion exactly as GetContentProportion does; it returns the share of
		/// width left of the column, or 0.0 when no positive proportion is set.
		/// </summary>
		double GetPaddingProportion()
		{
			var orientation = PlatformService.GetOrientation();

			bool isPhone = false;

			switch (Device.Idiom)
			{
				case TargetIdiom.Unsupported:
				case TargetIdiom.Phone:
					isPhone = true;
					break;
				case TargetIdiom.Tablet:
				case TargetIdiom.Desktop:
				case TargetIdiom.TV:
					isPhone = false;
					break;
				default:
					break;
			}

			var proportion = 0.0;
			if (isPhone)
			{
				if (orientation == DeviceOrientation.Landscape)
					proportion = PhoneLandscapeProportion;
				else
					proportion = PhonePortraitProportion;
			}
			else
			{

				if (orientation == DeviceOrientation.Landscape)
					proportion = TabletLandscapeProportion;
				else
					proportion = TabletPortraitProportion;
			}

			if (proportion > 0.0)
			{
				return 1.0 / (proportion + 2.0);
			}
			else
			{
				return 0.0;
			}
		}



		public OrientationAwareLayout()
		{ }

	}
}
