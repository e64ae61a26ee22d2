/*
 * Shows position details sorted into named groups, one group at a time. A segmented control gets
 * one tab per group, keyed by the group name. Choosing a tab refills the single collection bound
 * to the list view with that group's positions. The header shape depends on the group count: the
 * tabs, a plain title, or nothing. Tapping a row follows a link to the company record built from
 * that position, then clears the selection.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using CyvoVik.XForms.ViewModels.Admin;
using System.Collections.ObjectModel;
using CyvoVik.XForms.Utils.Enum;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Company;
using CyvoVik.XForms.ViewModels.Company;

namespace CyvoVik.XForms.Controls
{
    public partial class PositionDisplayControl : StackLayout
    {
        private IList<AdminReportViewModel.PositionDetailGroup> Groups;
        /// <summary>
        /// This is the only collection bound to the list. DisplayTab clears and refills it rather
        /// than replacing ItemsSource.
        /// </summary>
        private ObservableCollection<AdminReportViewModel.PositionDetail> positionsList;

        public PositionDisplayControl(IList<AdminReportViewModel.PositionDetailGroup> groups)
        {
            InitializeComponent();
            Groups = groups;
            positionsList =
                new ObservableCollection<AdminReportViewModel.PositionDetail>();
            listView.ItemsSource = positionsList;
            listView.ItemSelected += ListView_ItemSelected;

            segmentedControl.Scale = 1.25;

            // The first action runs on iOS; every other platform falls to the Default width.
            Device.OnPlatform(() =>
            {
                segmentedControl.ChildrenMinWidth = 130;
            }, Default: () =>
            {
                segmentedControl.ChildrenMinWidth = 110;
            });

            segmentedControl.ValueChanged += PositionDisplayControl_ValueChanged;

            segmentedControl.Children = GetSegmentedControlChildren(groups);

            if (segmentedControl.Children.Count > 0)
                segmentedControl.SelectedValue = segmentedControl.Children.First().TabId;

            // With no groups both headers are hidden. With one group its name shows as a plain
            // title instead of a one-tab bar. With two or more the tabs show.
            switch (Groups.Count)
            {
                case 0:
                    segmentedContainer.IsVisible = false;
                    titleContainer.IsVisible = false;
                    break;
                case 1:
                    segmentedContainer.IsVisible = false;
                    titleContainer.IsVisible = true;
                    titleLabel.Text = Groups.First().Name;
                    break;
                default:
                    segmentedContainer.IsVisible = true;
                    titleContainer.IsVisible = false;
                    break;
            }
        }

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                var position = ((AdminReportViewModel.PositionDetail)e.SelectedItem);
                await Linker.FollowLink(Lint.TO_FICHA_EMP, new CompanyItemResult(position));

                // Resetting the selection lets the same row be tapped again, since ItemSelected
                // fires only when the selection changes.
                listView.SelectedItem = null;
            }
        }

        private void PositionDisplayControl_ValueChanged(object sender, SegmentedControl.ValueChangedEventArgs e)
        {
            var tabId = e.NewValue;
            DisplayTab(tabId);
        }

        private void DisplayTab(string tabId)
        {
            var positions = GetPositionsByGroupTitle(tabId);
            positionsList.Clear();

            // A tab id that matches no group gives null, which leaves the list empty.
            if (positions != null)
                foreach (var position in positions)
                    positionsList.Add(position);

            // Scrolls back to the top without animation after a tab switch. This is skipped when
            // the group has no positions.
            var firstItem = positionsList.FirstOrDefault();
            if (firstItem != null)
                listView.ScrollTo(firstItem, ScrollToPosition.Start, false);
        }

        private IList<AdminReportViewModel.PositionDetail> GetPositionsByGroupTitle(string newValue)
        {
            // The match is on Name, which also serves as the tab id. If two groups share a name,
            // both tabs show the first group.
            return Groups.FirstOrDefault(x => x.Name.Equals(newValue))?.Positions;
        }

        private static List<SegmentedControlOption> GetSegmentedControlChildren(IList<AdminReportViewModel.PositionDetailGroup> groups)
        {
            return groups.Select(x => new SegmentedControlOption { Text = x.Name, TabId = x.Name }).ToList();
        }

        /// <summary>
        /// Adapts one position into the company result passed to the company-record link, copying
        /// the company's tax id, name and province.
        /// </summary>
        private class CompanyItemResult : ICompanyResultViewModel
        {
            public CompanyItemResult(AdminReportViewModel.PositionDetail position)
            {
                CompanyItem = new CompanyListItem
                {
                    NIF = position.CifCompany,
                    Nombre = position.CompanyName,
                    Provincia = position.Province
                };
            }

            public CompanyListItem CompanyItem { get; private set; }
        }
    }



}
