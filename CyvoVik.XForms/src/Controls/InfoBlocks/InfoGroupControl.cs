/*
 * Base for controls that lay out a group's elements vertically. GetViews turns each element into a
 * control through InfoElementFactory and puts thin separators between them. BuildNormal stacks
 * those controls and wraps the stack either in a shadowed CustomFrame or in a transparent
 * ContentView, depending on what the stack holds and on the group's level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using CyvoVik.XForms.Statics;
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
	public class InfoGroupControl : StackLayout
	{
		public InfoGroupControl()
		{
		}

		protected IList<View> GetViews(InfoGroup block)
		{
			var views = new List<View>();
			int n = 0;
			foreach (var element in block.InfoElements)
			{
				// A separator goes before every element except the first and is skipped for
				// ActionBlock elements. None is added when the group sets IgnoreShadow.
				if(!block.IgnoreShadow)
				{
					if (n > 0 && n < block.InfoElements.Count && !(element is ActionBlock))
					{
						// The separator is a 1-unit-high frame with 20 units of side padding, so
						// the line stops short of both edges.
						views.Add(new CustomFrame
									  {
										  HeightRequest = 1,
										  Content = GetSeparator(),
										  BackgroundColor = Color.Transparent,
										  IsClippedToBounds = true,
										  HasShadow = false,
										  Padding = new Thickness(20, 0, 20, 0)
									  });
					}
				}

				views.Add(InfoElementFactory.GetInfoBlockControl(element, false));
				n++;
			}
			return views;
		}

		protected void AddViews(InfoGroup group)
		{
			BuildNormal(group);
		}

		protected void BuildNormal(InfoGroup group)
		{
			var views = GetViews(group);
			var innerStack = new StackLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
			};

			foreach (var view in views)
			{
				innerStack.Children.Add(view);
			}

			// Any horizontal scroll child gets the shadowed frame. Otherwise, more than one titled
			// subgroup, any link element, or a level above 2 gives the flat transparent wrapper,
			// and anything else gets the shadowed frame.
			if (innerStack.Children.Where(x => x is HorizontalScrollControl).Count() < 1)
			{
				if (innerStack.Children.Where(x => x is TitledInfoGroupControl).Count() > 1
				   || innerStack.Children.Where(x => x is LinkDisplayElement).Count() > 0
				   || group.Level > 2)
				{
					this.Children.Add(new ContentView
					{
						Padding = new Thickness(0),
						BackgroundColor = Color.Transparent,
						VerticalOptions = LayoutOptions.FillAndExpand,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Content = innerStack
					});
				}
				else
				{
					this.Children.Add(new CustomFrame
					{
						HasShadow = true,
						Padding = new Thickness(0, 10),
						VerticalOptions = LayoutOptions.FillAndExpand,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						IsClippedToBounds = false,
						Content = innerStack
					});
				}
			}
			else
			{
				this.Children.Add(new CustomFrame
				{
					HasShadow = true,
					Padding = new Thickness(0, 10),
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					IsClippedToBounds = false,
					Content = innerStack
				});
			}
		}

		/// <summary>
		/// Separator line in the palette gray; the overload below takes the color as a parameter
		/// instead.
		/// </summary>
		public static View GetSeparator()
		{
			return new BoxView
			{
				Color = Palette.Gray,
				HeightRequest = 0.7,
				Opacity = 0.7
			};
		}

		public View GetSeparator(Color color)
		{
			return new BoxView
			{
				Color = color,
				HeightRequest = 0.7,
				Opacity = 0.7
			};
		}
	}
}
