namespace CyvoVik.XForms.Data.Interfaces.Bookmark
{
    using Company;
    using System.Threading;
    using System.Threading.Tasks;
    /// <summary>
    /// Interface of the commands and params of the API bookmark
    /// </summary>
    public interface IBookmarkService
    {
        /// <summary>
        /// The bookmark load action
        /// </summary>
        /// <param name="ini">Define the starting position from which the server returns us the data (from position 0).</param>
        /// <param name="cancellationToken">Cancellation Token</param>
        /// <returns>Result of the API call</returns>
        Task<BookmarkResult> LoadAsync(int ini = 0, CancellationToken? cancellationToken = null);

        /// <summary>
        /// Adds takes a whole list item, while deletes below take only a string key, so callers
        /// must keep that key consistent with the item added.
        /// </summary>
        Task<BookmarkResult> AddCompanyBookmark(CompanyListItem empresa);
        
        /// <summary>
        /// Both calls return the bookmark result rather than a flag, so callers can refresh the
        /// list from the response.
        /// </summary>
        Task<BookmarkResult> DeleteCompanyBookmark(string empresa);

    }

}
