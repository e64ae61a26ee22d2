/*
 * Fetches the province list from "decoder/provincias" through Akavache's LocalMachine blob cache,
 * keyed by that path, so the web service is called only when no entry is stored. A fetched result
 * is accepted only when its Control return code is 2000. GetAllAsync returns the provinces, or an
 * empty list when a BaseWebServiceException escapes.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Data.Interfaces.Provinces;
using CyvoVik.XForms.Data.Interfaces.Provinces.Model;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Data.Interfaces.Common.Model;


namespace CyvoVik.XForms.Data.Provinces
{
    public class ProvincesService : BaseService, IProvincesService
    {
        const string SEARCH_URI = "decoder/provincias";

        public async Task<IList<Province>> GetAllAsync()
        {
            ProvincesStorage provincesInfo = null;

            // Recuperamos del webService si no venían de la cache
            if (provincesInfo == null)
            {
                try
                {
                    provincesInfo = await RetrieveInfoFromWebservice();
                }
                catch (BaseWebServiceException)
                {
                    // The plain Exception thrown by GetProvinces is not a BaseWebServiceException,
                    // so it reaches the caller.
                    return new List<Province>();
                }
            }

            return provincesInfo.Provinces;
        }

        #region Métodos auxiliares privados

        private void StoreInPreferences(ProvincesStorage provincesInfo)
        {
            // Saves the wrapper under the key "Provinces".
            PreferencesService.SetKey("Provinces", provincesInfo);
        }

        private async Task<ProvincesStorage> RetrieveInfoFromWebservice()
        {

       
                // GetProvinces runs only when the key has no entry; an exception from it leaves
                // nothing cached.
                var provinceResult = await BlobCache.LocalMachine.GetOrFetchObject(SEARCH_URI, async () =>
                {
                    return await GetProvinces();
                });

                return new ProvincesStorage
                {
                    StorageDate = DateTime.Now,
                    Provinces = provinceResult.Provincias
                };
            
        }

        private async Task<ProvinceResult> GetProvinces()
        {
            var result = await GetAsync<ProvinceResult>(SEARCH_URI);
      

            // A null result, a missing Control or any code other than 2000 throws.
            if (result != null && result.Control!=null && result.Control.Cod_Retorno == 2000)
            {
                return result;
            }
            else
            {
                throw (new Exception("No se ha podido recuperar el listado de provincias"));
            }

        }

        class ProvincesStorage
        {
            public DateTime StorageDate { get; set; }

            public IList<Province> Provinces { get; set; }
        }
      


        #endregion
    }
}
