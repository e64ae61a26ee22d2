/*
 * Fetches the country list from the "decoder/listadopaises" endpoint through the inherited
 * GetAsync and returns it as a list of Country. GetAllAsync calls RetrieveInfoFromWebservice,
 * which wraps the response's Paises in a CountriesStorage stamped with the current local time. A
 * web-service exception becomes an empty list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Data.Interfaces.Countries;
using CyvoVik.XForms.Data.Interfaces.Countries.Model;
using static CyvoVik.XForms.Data.Services;

namespace CyvoVik.XForms.Data.Countries
{
    public class CountriesService : BaseService, ICountriesService
    {
        public async Task<IList<Country>> GetAllAsync()
        {
            CountriesStorage countriesInfo = null;

            // Recuperamos del webService si no venían de la cache
            if (countriesInfo == null)
            {
                try
                {
                    countriesInfo = await RetrieveInfoFromWebservice();
                }
                catch (BaseWebServiceException)
                {
                    // Only BaseWebServiceException is caught here, so callers get an empty list
                    // for it; other exception types still propagate.
                    return new List<Country>();
                }
            }

            return countriesInfo.Countries;
        }

        #region Métodos auxiliares privados

        private void StoreInPreferences(CountriesStorage countriesInfo)
        {
            // Saves the whole wrapper, storage date and list, under the key "Countrie".
            PreferencesService.SetKey("Countrie", countriesInfo);
        }

        private async Task<CountriesStorage> RetrieveInfoFromWebservice()
        {
            var countriesResult = await GetAsync<CountryResult>("decoder/listadopaises");

                return new CountriesStorage
                {
                    StorageDate = DateTime.Now,
                    Countries = countriesResult.Paises
                };
           
        }

        class CountriesStorage
        {
            public DateTime StorageDate { get; set; }

            public IList<Country> Countries { get; set; }
        }

        #endregion
    }
}
