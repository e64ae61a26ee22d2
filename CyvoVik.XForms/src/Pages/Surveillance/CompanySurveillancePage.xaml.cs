/*
 * Drives a company surveillance screen. Typing, cancel and search actions from the search bar go
 * to the view model, selecting a row opens that company's details, and reaching the last loaded
 * row pages in more results. Requests that await the view model take a cancellation token from the
 * base page and release it in a finally block. Deletes come from swipe actions or menu items and,
 * like search and clear, have their exceptions discarded.
 */
using Xamarin.Forms;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Utils;
using CyvoVik.XForms.Localization;
using static CyvoVik.XForms.Controls.SwipeContentView;
using System;
using CyvoVik.XForms.ViewModels.Surveillance;

namespace CyvoVik.XForms.Pages.Surveillance
{
    public partial class CompanySurveillancePage : CompanySurveillancePageXaml
    {
        EventHandler<TextChangedEventArgs> mSearchBarTextChangedEventHandler;

        public CompanySurveillancePage()
        {
            InitializeComponent();

            // The handler is kept in a field, while the other subscriptions below use inline
            // lambdas.
            mSearchBarTextChangedEventHandler = (s, e) => DoSearch(e.NewTextValue);
            customSearchBar.TextChanged += mSearchBarTextChangedEventHandler;
            customSearchBar.CancelClick += (s, e) => CancelButtonClickHandler(s, e);
            customSearchBar.SearchCommand += (s, e) => SearchCommandHandler(s, e);

            Results.List.ItemSelected += (o, s) => 
                Results_ItemSelected(o, s);
            Results.List.ItemAppearing += (s, e) => 
                Results_ItemAppearing(s, e);
            // Tapping the info label pushes a web page with a callback that pops it again.
            InfoLabel.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(openWeb) });
        }

        private void SearchCommandHandler(object sender, EventArgs e)
        {
            Search();
        }

        private void CancelButtonClickHandler(object sender, EventArgs e)
        {
            OnSearchCancelButtonClicked();
        }

        private async void OnSearchCancelButtonClicked()
        {
            ViewModel.ClearSearch();
        }

        public void OnDeleteSearchHistoryEntry(object sender, EventArgs e)
        {
            // Swipe actions pass the row's view model in ActionEventArgs.Parameter; any other
            // event args are taken to come from a MenuItem whose CommandParameter holds the row.
            if (e is ActionEventArgs)
            {
                DeleteSurveillance((CompanySurveillanceResultViewModel)((ActionEventArgs)e).Parameter);
            }
            else
            {
                MenuItem mi = (MenuItem)sender;
                DeleteSurveillance((CompanySurveillanceResultViewModel)mi.CommandParameter);
            }
        }

        public void openWeb()
        {
            App.Current.Navigation.PushAsync(new Utils.WebPage(TextResources.URL_Vigilancia, () => {
                App.Current.Navigation.PopAsync();
            }));
        }

        public void Delete(object sender, EventArgs args)
        {
            var item = (MenuItem)sender;
            // Unlike OnDeleteSearchHistoryEntry, this reads the row from the menu item's
            // BindingContext.
            this.DeleteSurveillance((CompanySurveillanceResultViewModel)item.BindingContext);
        }

        async void Results_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            // Setting SelectedItem to null below raises ItemSelected again with a null item, which
            // this check ignores.
            if (e.SelectedItem != null)
            {
                var cancellationToken = AcquireCancellationTokenForRequest();
                try
                {
                    var res = ViewModel.ShowCompanyDetailAsync((CompanySurveillanceResultViewModel)e.SelectedItem, cancellationToken);
                    // Clearing the selection before awaiting the detail lets the same row be
                    // selected again later.
                    Results.List.SelectedItem = null;
                    await res;
                }
                finally
                {
                    DismissCancellationTokenForRequest(cancellationToken);
                }
            }
        }

        async void Results_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Paging starts only when the appearing row is the last local result and the view
            // model reports that more results exist.
            if (ViewModel.IsLastLocalResult((CompanySurveillanceResultViewModel)e.Item) && ViewModel.CanLoadMore) 
            {
                var cancellationToken = AcquireCancellationTokenForRequest();
                try
                {
                    await ViewModel.LoadMoreAsync(Data.Interfaces.Surveillance.SurveillanceTypeEnum.Company, cancellationToken);
                }
                finally
                {
                    DismissCancellationTokenForRequest(cancellationToken);
                }

            }
        }

        public void DoSearch(string term)
        {
            // A null or empty term clears the results. Otherwise the term only picks the branch,
            // since Search takes no argument.
            if (string.IsNullOrEmpty(term))
            {
                ClearSearch();
            }
            else
            {
               
                Search();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            // Returning true marks the back press as handled, so this page is not popped and the
            // app goes to the browser.
            App.Current.GoToBrowser();

            return true;
        }

        private void DeleteSurveillance(CompanySurveillanceResultViewModel model)
        {
            // Exceptions from the view model are caught and dropped so a failed delete never
            // leaves the event handler.
            try
            {
                ViewModel.DeleteSurveillance(model);
            }
            catch (Exception)
            {
                // Ignore
            }
        }

        private void ClearSearch()
        {
            try
            {
                ViewModel.ClearSearch();
            }
            catch (Exception)
            {
                // Ignore
            }
        }

        private void Search()
        {
            try
            {
                ViewModel.Search();
            }
            catch (Exception)
            {
                // Ignore
            }
        }
    }
}
