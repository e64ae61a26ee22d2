/*
 * Declares a contract for a page that holds paged search results: an observable result collection,
 * two methods that each take results with their PaginationData, the last local item with a test
 * for it, the last pagination data, and whether more can load.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

using CyvoVik.XForms.Data.Interfaces.Common.Model;

namespace CyvoVik.XForms.Pages.Base
{
	public interface IPaginationSupport<TPaginationType>
	{
        TPaginationType LastLocalItem { get; }
        bool IsLastLocalResult(TPaginationType item);

        ObservableCollection<TPaginationType> SearchResults { get; }
        void SetSearchResults(IEnumerable<TPaginationType> results, PaginationData pagination);
        void AddSearchResults(IEnumerable<TPaginationType> results, PaginationData pagination);

        bool CanLoadMore { get; }
        PaginationData LastPaginationData { get; }
	}
}
