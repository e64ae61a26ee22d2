using Xamarin.Forms;
using CyvoVik.XForms.ViewModels.Admin;
using CyvoVik.XForms.Data.Interfaces.Browser.AdministratorBrowse.Model;
using CyvoVik.XForms.ViewModels.Browser;

namespace CyvoVik.XForms.ViewModels.Surveillance
{
    /// <summary>
    /// Administrator surveillance result view model.
    /// </summary>
    public class AdministratorSurveillanceResultViewModel : IAdminResultViewModel
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="AdministratorSurveillanceResultViewModel"/> class.
        /// </summary>
        /// <param name="source">Source.</param>
        /// <param name="searchTerm">Search term.</param>
        public AdministratorSurveillanceResultViewModel(AdministratorListItem source, string searchTerm)
        {
            // Name keeps the raw text used for matching and deletion. FormattedName carries
            // highlighting of the search term.
            Name = source.Nombre;
            // The highlighting is computed once here, so it reflects the term passed at
            // construction only.
            FormattedName = FormattedMatchTextGenerator.GenerateFormattingForAdministrator(source.Nombre, searchTerm);
            Source = source;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the name of the formatted.
        /// </summary>
        /// <value>The name of the formatted.</value>
        public FormattedString FormattedName { get; private set; }

        /// <summary>
        /// Gets the source.
        /// </summary>
        /// <value>The source.</value>
        public AdministratorListItem Source { get; private set; }

    }
}
