/*
 * Holds the result list for the list tab: ResultList raises a change notification when replaced,
 * while SearchResults is a plain property with no notification.
 */
using CyvoVik.XForms.Data.Interfaces.Browser.LocationBrowse.Model;
using CyvoVik.XForms.ViewModels.Base;
using System.Collections.ObjectModel;

namespace CyvoVik.XForms.ViewModels.Browser
{
    public class LocationResultViewModel : BaseViewModel
    {
        /// <summary>
        /// Public field behind ResultList. Writing to it directly raises no change notification, so
        /// bindings only update through the property.
        /// </summary>
        public ObservableCollection<LocationBrowserResultViewModel> nResultList = null;

        public ObservableCollection<LocationBrowserResultViewModel> ResultList
        {
            get
            {
                return this.nResultList;
            }
            set
            {
                SetProperty<ObservableCollection<LocationBrowserResultViewModel>>(ref this.nResultList, value, "ResultList");
            }
        }

        /// <summary>
        /// Lista completa de resultados
        /// </summary>
        public ObservableCollection<Data.Interfaces.Company.CompanyListItem> SearchResults { get; set; }

        #region construcción

        /// <summary>
        /// Passes null to the base view model, like the other view models in this folder.
        /// </summary>
        public LocationResultViewModel() : base(null) { }

        #endregion
    }
}
