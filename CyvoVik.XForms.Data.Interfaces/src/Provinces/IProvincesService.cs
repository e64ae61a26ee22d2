namespace CyvoVik.XForms.Data.Interfaces.Provinces
{
    using CyvoVik.XForms.Data.Interfaces.Provinces.Model;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents a provinces service
    /// </summary>
    public interface IProvincesService
    {
        /// <summary>
        /// Gets all the provinces.
        /// </summary>
        Task<IList<Province>> GetAllAsync();
    }
}
