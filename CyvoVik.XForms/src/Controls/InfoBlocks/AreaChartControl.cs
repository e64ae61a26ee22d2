/*
 * Builds a view with a bold title row above a non-interactive OxyPlot area chart for an
 * AreaChartInfo. The constructor sets the shared fontSize per platform and rewrites each dated
 * value's X as a fractional year before GetPlot runs, because the axes built by GeneratePlotModel
 * read fontSize. The Y scale is derived from the largest point and split into four steps.
 * MINIMUM_FIX moves zero values and the axis edges slightly off their exact bounds.
 */
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Linq;
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
	public class AreaChartControl : ContentView
	{
		/// <summary>
		/// Offset used as the Y axis minimum, as the value given to zero Y points, and as padding
		/// on both ends of the X range.
		/// </summary>
		const double MINIMUM_FIX = 0.001;
		const string YEARS_NAME = "año";

		public AreaChartInfo Info { get; private set; }

		double fontSize = 18;
		double fontWeight = 300;

		OxyColor TransparentOxyColor = OxyColor.FromArgb(0, 255, 255, 255);
		OxyColor TEXT_COLOR = OxyColor.FromArgb(180, 51, 51, 51);



		public AreaChartControl(AreaChartInfo chartBlock, bool IsCarousel = false)
		{
			BackgroundColor = Statics.Palette.FrameColor;
			IsClippedToBounds = true;

			// The first action runs on iOS and the second on Android when App.DPIs is below 360;
			// otherwise fontSize stays 18.
			Device.OnPlatform(() =>
			{
				fontSize = 10;
			},
			() =>
			{
				if (App.DPIs < 360)
				{
					fontSize = 14;
				}
			});

			var StackLayout = new StackLayout()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(0)
			};

			Info = chartBlock;
			Padding = new Thickness(5, 0, 5, 5);

			var currentRow = new StackLayout()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(15, 10)
			};

			currentRow.Children.Add(new Label
			{
				Text = chartBlock.ChartTitle,
				FontAttributes = FontAttributes.Bold
			});

			StackLayout.Children.Add(currentRow);

			//Convert Date to year % ie, 2015.22051 and set X axis
			if (chartBlock.Valores.Any(x => x.DateX != null))
			{
				// Example: 21 March 2015 is day 80, and 80 / 365.0 ≈ 0.2192, which gives X ≈
				// "2015.2192". In a leap year, 31 December yields year + 1.0027.
				foreach (var item in chartBlock.Valores.Where(x => x.DateX != null))
				{
					int year = item.DateX.Value.Year;
					double dayOfYear = (item.DateX.Value.DayOfYear / 365.0);
					item.X = ((year + dayOfYear)).ToString();
				}
			}

			var plot = GetPlot(chartBlock);

			StackLayout.Children.Add(plot);

			Content = StackLayout;
		}

		/// <summary>
		/// 2500 gives "2.5K" and 3000000 gives "3M"; from 1e12 up the value is divided by 1e12 and
		/// marked "B". Values below 1000, negatives included, print unchanged, and NaN fails every
		/// test and reaches the last branch.
		/// </summary>
		private static string _formatter(double d)
		{
			if (d < 1000)
				return string.Format("{0}", d);
			else if (d >= 1000 && d < 1000000)
				return string.Format("{0}K", d / 1000.0);
			else if (d >= 1000000 && d < 1000000000000)
				return string.Format("{0}M", d / 1000000.0);
			else if (d >= 1000000000000)
				return string.Format("{0}B", d / 1000000000000.0);
			else
				return string.Format("{0}", d);
		}

		OxyPlot.Xamarin.Forms.PlotView GetPlot(AreaChartInfo chartBlock)
		{
			var model = GeneratePlotModel(chartBlock);
			model.PlotAreaBorderColor = TransparentOxyColor;

			var plotview = new OxyPlot.Xamarin.Forms.PlotView()
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Model = model
			};

			plotview.IsVisible = true;
			// A new controller with all bindings removed, plus InputTransparent, turns off pan,
			// zoom and tracker, so touches pass through the chart.
			plotview.Controller = new PlotController();
			plotview.WidthRequest = 200;
			plotview.HeightRequest = 200;


			plotview.Controller.UnbindAll();
			plotview.InputTransparent = true;

			return plotview;
		}


		private PlotModel GeneratePlotModel(AreaChartInfo chartBlock)
		{
			var model = new PlotModel { Title = "" };
			model.Axes.Add(BuildXDateAxis(chartBlock));
			model.Axes.Add(BuildYAxis(chartBlock));
			model.Series.Add(BuildSeriesData(chartBlock));
			model.Padding = new OxyThickness(20, 0, 20, 0);
			return model;
		}


		private AreaSeries BuildSeriesData(AreaChartInfo chartBlock)
		{
			AreaSeries series = new AreaSeries()
			{
				MarkerType = MarkerType.Circle,
				MarkerSize = 6,
				CanTrackerInterpolatePoints = false,
				Fill = OxyColor.FromArgb(255, 35, 209, 156),
				MarkerFill = OxyColor.FromRgb(24, 163, 121)
			};

			Device.OnPlatform(() =>
			{
				series.MarkerSize = 5;
			},
			() =>
			{
				if (App.DPIs < 360)
				{
					series.MarkerSize = 4;
				}
			});

			// Each value gives one point; a zero Y becomes MINIMUM_FIX so it lies on the Y axis
			// minimum.
			foreach (var item in chartBlock.Valores)
			{
				series.Points.Add(new OxyPlot.DataPoint(
					chartBlock.XAxisConfig.IsDate ? Axis.ToDouble(item.DateX) : item.ParsedX,
					chartBlock.YAxisConfig.IsDate ? Axis.ToDouble(item.DateY) : (item.ParsedY == 0 ? MINIMUM_FIX : item.ParsedY)));
			}

			return series;
		}


		private LinearAxis BuildYAxis(AreaChartInfo chartBlock)
		{
			var points = chartBlock.Points;
			var chartAxis = chartBlock.YAxisConfig;
			// Uses Points, not Valores, and adds 20% headroom. Example: a largest Y of 150 gives
			// av 180, so the step is RoundNumberTo10(45) = 50 and the maximum is 50 * 4 * 1.05 =
			// 210. An av below 25 gives step 5, and below 50 gives step 10. Max throws on an empty
			// Points.
			var av = Math.Round(points.Select(x => x.Y).Max() * 1.2);
			double stepValue = av < 50 ? av < 25 ? 5 : 10 : RoundNumberTo10(av / 4);
			double maximus = stepValue * 4 * 1.05;

			var y = new LinearAxis
			{
				AxisTitleDistance = 15,
				TextColor = TEXT_COLOR,
				FontSize = fontSize,
				LabelFormatter = _formatter,
				FontWeight = fontWeight,
				Position = OxyPlot.Axes.AxisPosition.Left,
				MajorStep = stepValue,
				MinorStep = stepValue,
				MinimumPadding = 1,
				MaximumPadding = 1,
				Minimum = MINIMUM_FIX,
				Maximum = maximus,
				MajorGridlineStyle = LineStyle.Solid,
				MajorGridlineThickness = 1,
				MajorGridlineColor = OxyColor.FromArgb(255, 192, 192, 192),
				TicklineColor = OxyColor.FromArgb(255, 192, 192, 192),
				MinorGridlineColor = TransparentOxyColor
			};

			if (!string.IsNullOrWhiteSpace(chartAxis.Title))
			{
				y.Title = chartAxis.Title;
			}

			return y;
		}

		private LinearAxis BuildXDateAxis(AreaChartInfo chartBlock)
		{
			var points = chartBlock.Valores;
			var chartAxis = chartBlock.XAxisConfig;

			// Example: ParsedX values 2015.22, 2016.5 and 2017.9 span three whole years, so the
			// step is 1 and the range runs from 2014.999 to 2017.901. Only the minimum is
			// truncated to a whole year.
			var years = points.Select(y => (int)y.ParsedX).Distinct().Count();
			var minx = (int)points.Select(y => y.ParsedX).Min() - MINIMUM_FIX;
			var maxx = points.Select(y => y.ParsedX).Max() + MINIMUM_FIX;

			var x = new LinearAxis
			{
				TextColor = TEXT_COLOR,
				FontSize = fontSize,
				FontWeight = fontWeight,
				Position = AxisPosition.Bottom,
				MinorStep = years <= 6 ? 1 : 2,
				MajorStep = years <= 6 ? 1 : 2,
				Minimum = minx,
				Maximum = maxx,
				MajorGridlineStyle = LineStyle.Solid,
				MajorGridlineThickness = 1,
				TicklineColor = TransparentOxyColor,
				MajorGridlineColor = TransparentOxyColor,
				MinorGridlineColor = TransparentOxyColor,
				AxislineColor = TransparentOxyColor
			};

			if (!string.IsNullOrWhiteSpace(chartAxis.Title))
			{
				x.Title = chartAxis.Title;
			}

			return x;
		}


		/// <summary>
		/// Adds one to a two-digit number given as two characters: ('2','3') gives "24", ('4','9')
		/// carries to "50", and ('9','9') wraps both digits and returns "100".
		/// </summary>
		private string GetMyNumber(char first, char second)
		{
			char dup = GetNext(second);

			char op = first;
			if (dup == '0')
			{
				op = GetNext(first);
			}

			if (op == '0')
			{
				return "100";
			}

			return string.Format("{0}{1}", op, dup);
		}


		/// <summary>
		/// '9' wraps to '0', and any non-digit gives a space.
		/// </summary>
		private char GetNext(char v)
		{
			switch (v)
			{
				case '0':
					return '1';
				case '1':
					return '2';
				case '2':
					return '3';
				case '3':
					return '4';
				case '4':
					return '5';
				case '5':
					return '6';
				case '6':
					return '7';
				case '7':
					return '8';
				case '8':
					return '9';
				case '9':
					return '0';
				default:
					return ' ';
			}
		}


		/// <summary>
		/// Rounds to the place of the leading digit after adding 5. Example: 37.5 has two integer
		/// digits, so div is 10 and 42.5 / 10 = 4.25 rounds to 4, giving 40. Math.Round sends an
		/// exact .5 to the even neighbour.
		/// </summary>
		public long RoundNumberTo10(double number)
		{
			int len = ((Int64)number).ToString().Length;
			string zeros = "1";
			for (int i = 1; i < len; i++)
			{
				zeros += "0";
			}

			Int64 div = Convert.ToInt64(zeros);
			long res = (Int64)Math.Round((number + 5) / (div)) * div;

			return res;
		}
	}
}
