namespace CyvoVik.XForms.Data.Interfaces.Countries
{
    using CyvoVik.XForms.Data.Interfaces.Countries.Model;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents a countries service
    /// </summary>
    public interface ICountriesService
    {
        /// <summary>
        /// Gets all the countries.
        /// </summary>
        /// <returns> The list of countries.</returns>
        Task<IList<Country>> GetAllAsync();
    }
}
