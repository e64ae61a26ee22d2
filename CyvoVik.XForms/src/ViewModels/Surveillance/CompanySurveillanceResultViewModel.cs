using Xamarin.Forms;


using CyvoVik.XForms.ViewModels.Company;

using CyvoVik.XForms.Data.Interfaces.Company;
using CyvoVik.XForms.ViewModels.Browser;
using CyvoVik.XForms.Data.Interfaces.Surveillance;

namespace CyvoVik.XForms.ViewModels.Surveillance
{
    /// <summary>
    /// Company surveillance result view model.
    /// </summary>
    public class CompanySurveillanceResultViewModel : ICompanyResultViewModel
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="CompanySurveillanceResultViewModel"/> class.
        /// </summary>
        /// <param name="source">Source.</param>
        /// <param name="searchTerm">Search term.</param>
        public CompanySurveillanceResultViewModel(Surveillance_Item source, string searchTerm)
        {
            // A CompanyListItem is built from the same name and NIF so the item can be passed to
            // company-detail navigation.
            SurveillanceItem = source;
            CompanyItem = new CompanyListItem()
            {
                Nombre = source.Razon_Social,
                NIF = source.NIF
            };
            Name = source.Razon_Social;
            // This constructor highlights the search term inside the company name.
            FormattedName = FormattedMatchTextGenerator.GenerateFormatting(source.Razon_Social, searchTerm);
            CIF = source.NIF;
        }




        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="CompanySurveillanceResultViewModel"/> class.
        /// </summary>
        /// <param name="source">Source.</param>
        public CompanySurveillanceResultViewModel(Surveillance_Item source)
        {
            SurveillanceItem = source;
            CompanyItem = new CompanyListItem()
            {
                Nombre = source.Razon_Social,
                NIF = source.NIF
            };
            Name = source.Razon_Social;
            // Without a search term the plain name is converted directly, with no highlighting.
            FormattedName = (FormattedString)source.Razon_Social;
            CIF = source.NIF;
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
        /// Gets the cif.
        /// </summary>
        /// <value>The cif.</value>
        public string CIF { get; private set; }

        /// <summary>
        /// Gets the surveillance item.
        /// </summary>
        /// <value>The surveillance item.</value>
        public Surveillance_Item SurveillanceItem { get; private set; }

        /// <summary>
        /// Gets the company item.
        /// </summary>
        /// <value>The company item.</value>
        public CompanyListItem CompanyItem { get; private set; }
    }
}
