/*
 * Wraps one company list item for display. It copies the name, tax id and province, builds
 * highlighted versions of the name and denomination for the search term, and prefixes the
 * denomination with its type. The row's denomination area and partner logo depend on the item's
 * fields.
 */
namespace CyvoVik.XForms.ViewModels.Browser
{
    using Data.Interfaces.Company;
    using Statics;
    using System;
    using Xamarin.Forms;

    public class CompanyBrowserResultViewModel : Company.ICompanyResultViewModel
    {
        public CompanyBrowserResultViewModel(CompanyListItem source, String searchTerm)
        {
            this.CompanyItem = source;
            this.Name = source.Nombre;
            this.FormattedName = FormattedMatchTextGenerator.GenerateFormatting(source.Nombre, searchTerm);
            // A type such as "X" becomes "X de " with a trailing space, so AddAtStart can place it
            // straight before the highlighted denomination; an empty type gives "".
            this.DenominationType = string.IsNullOrEmpty(source.Tipo_Deno) ? "" : $"{source.Tipo_Deno} de ";
            this.Denomination = source.Deno_B;
            this.FormattedDenomination = FormattedMatchTextGenerator.GenerateFormatting(source.Deno_B, searchTerm);
            this.CIF = source.NIF;
            this.Provincia = source.Provincia;
            // Only the exact string "1" marks a partner; any other value, null included, gives
            // false.
            this.Logo_Partner = source?.Logo_Partner == "1";

            // Without a type, FullDenomination stays empty even when Deno_B has text.
            if (string.IsNullOrEmpty(this.DenominationType))
                this.FullDenomination = "";
            else
                this.FullDenomination = FormattedMatchTextGenerator.AddAtStart(this.FormattedDenomination, this.DenominationType);
        }

        public string Name { get; private set; }
        public string Cod_Tipo_Deno { get; private set; }
        public string Cod_Vida_Deno { get; private set; }
        public FormattedString FormattedName { get; private set; }
        public string DenominationType { get; private set; }
        public string Denomination { get; private set; }
		public FormattedString FormattedDenomination { get; private set; }
		public FormattedString FullDenomination { get; private set; }
        public string CIF { get; private set; }
        public string Provincia { get; private set; }
        public CompanyListItem CompanyItem { get; private set; }

        /// <summary>
        /// Both the type and the denomination must be non-empty for the denomination to count as
        /// present.
        /// </summary>
        public bool HasDenomination
        {
            get
            {
                return !(string.IsNullOrEmpty(this.DenominationType) || string.IsNullOrEmpty(this.Denomination));
            }
        }

        public double DenominationHeight
        {
            get
            {
                // 45 when HasDenomination is true, otherwise 0 so that the denomination area takes
                // no space.
                return this.HasDenomination ? 45 : 0;
            }
        }

        public ImageSource Image
        {
            get
            {
                if (Logo_Partner)
                    return PartnerImagesProvider.SmallLogo;
                else
                    return ImageNames.COMPANY_BROWSER_ICON;
            }
        }

		public bool Logo_Partner { get; private set; }
	}
}
