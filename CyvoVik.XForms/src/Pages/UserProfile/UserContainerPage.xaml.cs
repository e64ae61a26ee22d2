/*
 * Shows a user profile's info pages behind a row of tabs, one tab per titled page. Each binding
 * context change rebuilds the tab control from ViewModel.Pages and selects the first tab.
 * Selecting a tab finds the matching page, sets CurrentPageIndex and renders that page's elements
 * into viewContainer. The back button opens the browser instead.
 */
namespace CyvoVik.XForms.Pages.UserProfile
{
	using System.Collections.Generic;
	using System.Linq;

	using CyvoVik.XForms.Controls;
	using CyvoVik.XForms.ViewModels.InfoBlocks;

	using Xamarin.Forms;

	public partial class UserContainerPage
	{
		public SwapPageControl PageFilter;

		public UserContainerPage()
		{
			this.InitializeComponent();
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			this.FillSegmentedControlWithViewModelPages();
		}

		protected override bool OnBackButtonPressed()
		{
			base.OnBackButtonPressed();

			App.Current.GoToBrowser();
			// Returning true marks the back press as handled.
			return true;
		}

		public void SegmentedControlValueChanged(object sender, SegmentedControl.ValueChangedEventArgs args)
		{
			string newSelectedTabId = args.NewValue;
			// Looks up the page whose tab has the tapped TabId; an id with no match gives index -1.
			int index = this.ViewModel.Pages.ToList().FindIndex(p => newSelectedTabId.Equals(this.GetTabId(p)));

			this.CustomNavigate(index);
		}

		public string GetTabId(InfoGroup page)
		{
			var titled = page as TitledInfoGroup;
			// Pages that are not TitledInfoGroup have no id, so they get no tab.
			if (titled == null)
			{
				return null;
			}

			return titled.GroupText;
		}

		private void CustomNavigate(int index)
		{
			this.ViewModel.CurrentPageIndex = index;
			// The current page's elements are shown in a fresh group with IgnoreShadow set.
			var block = new TitledInfoGroup
			{
				InfoElements = this.ViewModel.CurrentPage.InfoElements,
				IgnoreShadow = true
			};
			this.viewContainer.Content = InfoElementFactory.GetInfoBlockControl(block, false);
		}

		public void FillSegmentedControlWithViewModelPages()
		{
			var options = new List<SegmentedControlOption>();

			foreach (var page in this.ViewModel.Pages)
			{
				string id = this.GetTabId(page);

				if (id == null)
				{
					continue;
				}

				options.Add(new SegmentedControlOption { TabId = id, Text = id });
			}

			// Each rebuild replaces the previous control in PageFilterContainer.
			this.PageFilter = new SwapPageControl(options);
			var ev = new SegmentedControl.ValueChangedEventHandler(this.SegmentedControlValueChanged);
			this.PageFilter.ValueChanged += ev;

			this.PageFilterContainer.Content = this.PageFilter;

			if (options.Count > 0)
			{
				this.PageFilter.SelectedValue = options.First().TabId;
			}
		}
	}
}
