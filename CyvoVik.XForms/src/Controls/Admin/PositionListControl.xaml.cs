/*
 * Shows the positions of the bound position group in pages of fifteen, appending a tappable item
 * per position that follows a link using its company identifier. The first page loads on the first
 * binding-context change, and each load-more click advances the offset and appends the next page,
 * all on the main thread.
 */
using System;
using System.Linq;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Utils.Enum;
using CyvoVik.XForms.ViewModels.Admin;
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls.Admin
{
    public partial class PositionListControl : Grid
    {
        /// <summary>
        /// Lets only the first binding-context change load a page; later changes update visibility
        /// but neither reload nor reset skip.
        /// </summary>
        bool initialize = false;
        int skip = 0;
        int take = 15;

        public PositionListControl()
        {
            InitializeComponent();
            loadMoreButton.Clicked += LoadMoreButton_Clicked;
        }

        void LoadMoreButton_Clicked(object sender, EventArgs e)
        {
            // The offset advances before loading, so the next page starts after the items already
            // shown.
            skip += take;
            LoadPositions();
        }

        void LoadPositions()
        {
            var positionGroup = this.BindingContext as AdminReportViewModel.PositionDetailGroup;
            if (positionGroup != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var newPositions = positionGroup.Positions.Skip(skip).Take(take).ToList();

                    foreach (var movement in newPositions)
                    {
                        var linkTap = new TapGestureRecognizer
                        {
                            Command = new Command(() =>
                            {
                                Linker.FollowLink(Lint.TO_FICHA_EMP, new App.LinkCompanyResultViewModel(movement.CifCompany));
                            })
                        };
                        var template = new PositionListItemTemplate
                        {
                            BindingContext = movement,
                        };
                        template.GestureRecognizers.Add(linkTap);
                        listView.Children.Add(template);
                    }

                    // With 20 positions and skip 0, 15 items arrive and 20 differs from 15, so the
                    // button shows; with skip 15, only 5 arrive, so it hides.
                    loadMoreButton.IsVisible = positionGroup.Positions.Count != this.skip + take && newPositions.Count >= take;
                });
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var context = this.BindingContext as AdminReportViewModel.PositionDetailGroup;
            // A null context or null or empty Positions hides the control.
            this.IsVisible = (context?.Positions?.Count ?? 0) > 0;
            if(initialize == false)
            {
                LoadPositions();
                initialize = true;
            }
        }
    }
}
