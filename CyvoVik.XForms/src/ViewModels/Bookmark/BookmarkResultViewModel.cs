/*
 * Wraps one bookmark record as a list row that the company-result views can use. The company name
 * and tax id are copied from the record into Name, CIF and a CompanyListItem. FormattedName holds
 * the name as styled text. The two-argument constructor asks FormattedMatchTextGenerator to mark
 * the search term inside the name, while the one-argument constructor builds the unfiltered row.
 */
using CyvoVik.XForms.Data.Interfaces.Bookmark;
using CyvoVik.XForms.Data.Interfaces.Company;
using CyvoVik.XForms.ViewModels.Browser;
using CyvoVik.XForms.ViewModels.Company;
using System;
using Xamarin.Forms;
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;

namespace CyvoVik.XForms.ViewModels.Bookmark
{

    public class BookmarkResultViewModel : ICompanyResultViewModel
    {

        public string Name { get; private set; }

        public string CIF { get; private set; }

        public FormattedString FormattedName { get; private set; }

        public Bookmark_Item BookmarkItem { get; private set; }

        public CompanyListItem CompanyItem { get; private set; }

        public BookmarkResultViewModel(Bookmark_Item source, string searchTerm)
        {
            this.BookmarkItem = source;
            this.CompanyItem = new CompanyListItem() { Nombre = source.Razon_Social, NIF = source.NIF };
            this.FormattedName = FormattedMatchTextGenerator.GenerateFormatting(source.Razon_Social, searchTerm);
            this.Name = source.Razon_Social;
            this.CIF = source.NIF;
        }

        public BookmarkResultViewModel(Bookmark_Item source)
        {
            this.BookmarkItem = source;
            this.CompanyItem = new CompanyListItem() { Nombre = source.Razon_Social, NIF = source.NIF };
            // A single unstyled span holding the whole name gives FormattedName the same shape as
            // a highlighted row, just without any marked match.
            this.FormattedName = new FormattedString
            {
                Spans =
                {
                    new Span
                    {
                        Text = source.Razon_Social
                    }
                }
            };
            this.Name = source.Razon_Social;
            this.CIF = source.NIF;
        }
    }
}
