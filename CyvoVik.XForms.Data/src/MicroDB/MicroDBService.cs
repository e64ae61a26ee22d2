/*
 * Calls the marketing endpoints for a micro-database listing: downloading it to the device, having
 * it emailed to the session's address, or resolving its correlated id. Each method builds query
 * parameters from the listing id, the current session and the device UID. It adds the partner code
 * only when partner data has one, and sends the parameters through the inherited GetAsync.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.MicroDB;
using CyvoVik.XForms.Data.Interfaces.MicroDB.Model;
using CyvoVik.XForms.Data.Interfaces.Payment.Model;
using CyvoVik.XForms.Data.Interfaces.Platform;
using static CyvoVik.XForms.Data.Services;
using Xamarin.Forms;
using PurchaseType = CyvoVik.XForms.Data.Interfaces.Payment.PurchaseType;

namespace CyvoVik.XForms.Data.MicroDB
{
    public class MicroDBService : BaseService, IMicroDBService
    {
        public async Task DownloadMicroDB(string id, CancellationToken? cancellationToken = null)
        {
            // Session is converted with ToString without a null check, so these calls require an
            // active session.
            var parameters = new UrlParameters
            {
                {"idlistado", id},
                {"s", SessionService.Session.ToString()},
                {"uid", await SessionService.GetDeviceUid()}
            };

            // Without a partner code the id_p parameter is left out rather than sent empty.
            if (SessionService.PartnerData?.Cod_Partner != null)
                parameters.Add("id_p", SessionService.PartnerData.Cod_Partner);

            var result = await GetAsync<MicroDBDownloadResult>("marketing/descarga", parameters, cancellationToken);

            // Descargamos la base de datos al sistema
            var fileInfo = new Uri(result.Url_MicroBase).Segments;
            // The saved file is named after the listing id, not after the last segment of the
            // returned URL.
            var fileName = id;

            // The file is fetched from the URL in the descarga response, so the download starts
            // only after that call returns.
            await DownloadFile(result.Url_MicroBase, fileName);
        }

        public async Task EmailMicroDB(string id, CancellationToken? cancellationToken = null)
        {
            var parameters = new UrlParameters
            {
                {"idlistado", id},
                {"e", SessionService.SessionData.EMAIL},
                {"s", SessionService.Session.ToString()},
                {"uid", await SessionService.GetDeviceUid()}
            };

            if (SessionService.PartnerData?.Cod_Partner != null)
                parameters.Add("id_p", SessionService.PartnerData.Cod_Partner);



            // Only completion matters here; the returned BaseResult is discarded.
            await GetAsync<BaseResult>("marketing/emailbasedatos", parameters, cancellationToken);
        }

        /// <summary>
        /// Obtener correlación del un id de microbase
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<MicroBDIdResult> GetMicroBDId(string id)
        {
            var parameters = new UrlParameters {
                    {"id", id},
                    {"s", SessionService.Session.ToString()},
                    {"uid", await SessionService.GetDeviceUid()}
            };

            if (SessionService.PartnerData?.Cod_Partner != null)
                parameters.Add("id_p", SessionService.PartnerData.Cod_Partner);

            return await GetAsync<MicroBDIdResult>("marketing/idmicrobase", parameters);
        }
    }

}
