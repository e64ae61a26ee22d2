/*
 * A tab bar built in the XAML grid Swapper from a list of SegmentedControlOption. Each option
 * becomes an equal-width star column holding a Frame, which wraps a SegmentedCell tagged with the
 * option's TabId, which wraps a centred Label. A hidden SegmentedControl holds the same options,
 * stores the selected value and forwards its ValueChanged to this control's ValueChanged field.
 * Tapping a cell, or setting SelectedValue, first resets every cell to a transparent background
 * with black text. It then paints the chosen cell with the blue background and white text, so at
 * most one cell looks selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyvoVik.XForms.Statics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoVik.XForms.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SwapPageControl : Grid
    {
        /// <summary>
        /// This is a public delegate field rather than an event. It stays null until a caller
        /// assigns it, hence the null-conditional invoke in the constructor.
        /// </summary>
        public SegmentedControl.ValueChangedEventHandler ValueChanged;

        private SegmentedControl segmentedControl;

        private int fontSize = 16;

        private Color SegmentedBackground = Palette.ButtonBlue;
        private Color SelectedTextColor = Color.White;

        public SwapPageControl(List<SegmentedControlOption> Options)
        {
            // iOS gets 14-point labels and other platforms keep 16. This must run before the loop
            // below creates the labels.
            Device.OnPlatform(iOS: () => fontSize = 14);

            HeightRequest = 50;
            Padding = new Thickness(3);
            VerticalOptions = LayoutOptions.FillAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;

            InitializeComponent();

            // Kept invisible because it serves only as the selection store and the source of
            // ValueChanged; the visible tabs are the cells in Swapper.
            segmentedControl = new SegmentedControl
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false,
                Children = Options
            };

            segmentedControl.ValueChanged += (s, e) =>
            {
                ValueChanged?.Invoke(s, e);
            };

            Children.Add(segmentedControl);

            var column = 0;

            //Add columns
            ColumnDefinitionCollection columnDefinitions = new ColumnDefinitionCollection();
            // One star column per option, so with three options each cell takes a third of the
            // width.
            for (int i = 0; i < segmentedControl.Children.Count(); i++)
            {
                columnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }

            Swapper.ColumnDefinitions = columnDefinitions;

            //Add Tabs
            foreach (var option in segmentedControl.Children)
            {
                Frame swapContainer = new Frame();
                swapContainer.Padding = new Thickness(0);
                swapContainer.VerticalOptions = LayoutOptions.FillAndExpand;
                swapContainer.HorizontalOptions = LayoutOptions.FillAndExpand;
                swapContainer.HasShadow = false;

                var container = new SegmentedCell
                {
                    TabId = option.TabId,
                    Padding = new Thickness(10),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var optionText = new Label()
                {
                    Text = option.Text,
                    FontSize = fontSize,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                container.Content = optionText;

                // A tap clears all cells, selects the tab in the hidden control, then highlights
                // this cell. The lambda captures this iteration's option, container and label.
                container.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1,
                    Command = new Command(() =>
                    {
                        RefreshTabs();
                        SelectTab(option.TabId);
                        container.BackgroundColor = SegmentedBackground;
                        optionText.TextColor = SelectedTextColor;
                    })
                });

                swapContainer.Content = container;
                // column counts up from 0 in option order, matching the column definitions added
                // above.
                Grid.SetColumn(swapContainer, column);

                Swapper.Children.Add(swapContainer);

                column++;

            }
        }

        /// <summary>
        /// Assumes every child of Swapper is a Frame wrapping a SegmentedCell wrapping a Label, as
        /// the constructor builds them. Any other child would make these casts throw.
        /// </summary>
        void RefreshTabs(){
            foreach(Xamarin.Forms.View child in Swapper.Children){
                var swapContainer = (Xamarin.Forms.Frame)child;
                ((SegmentedCell)swapContainer.Content).BackgroundColor = Color.Transparent;
				((Label)((SegmentedCell)swapContainer.Content).Content).TextColor = Color.Black;
            }
        }

        public string SelectedValue
        {

            get
            {
                return segmentedControl.SelectedValue;
            }

            set
            {
                segmentedControl.SelectedValue = value;
                // Setting the value here keeps the hidden control's value and the visible
                // highlight in step. A tap instead goes through SelectTab and paints its own cell.
                FillSegment(value);
            }

        }

        public void FillSegment(string tabId){
            RefreshTabs();
            var container = Swapper.Children
                .Where(x => ((SegmentedCell)((Frame)x).Content).TabId == tabId)
				.Select(x => (SegmentedCell)((Frame)x).Content).FirstOrDefault();
			// An unknown tabId leaves every cell cleared and none highlighted.
			if (container != null)
			{
				container.BackgroundColor = SegmentedBackground;
				((Label)container.Content).TextColor = SelectedTextColor;
			}
        }

        public void SelectTab(string tabId){
            segmentedControl.SelectTab(tabId);
        }

    }

    /// <summary>
    /// A ContentView that carries its option's TabId so that FillSegment can find the cell for a
    /// given tab.
    /// </summary>
    public class SegmentedCell : ContentView
    {
        public string TabId { get; set; }
    }
}
