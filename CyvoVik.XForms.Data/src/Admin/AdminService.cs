/*
 * Fetches administrator data from two endpoints through the inherited GetAsync: the card comes
 * from "ficha/admin" and the report from "informe/admin". Both methods build the same query
 * parameters from the name and the current session state. The report call can also add a contract
 * type.
 */
using CyvoVik.XForms.Data.Interfaces.Admin;
using CyvoVik.XForms.Data.Interfaces.Admin.Model;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Company.Model;
using CyvoVik.XForms.Data.Interfaces.Payment.Model;
using static CyvoVik.XForms.Data.Services;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace CyvoVik.XForms.Data.Admin
{
    public class AdminService : BaseService, IAdminService
    {
        // Ficha admin
        public async Task<AdminCardResult> GetCardInfo(string name, System.Threading.CancellationToken? cancellationToken = null)
        {
            UrlParameters parameters = new UrlParameters();
            // Commas are stripped before sending, so "Smith, John" goes out as "Smith John"; name
            // must not be null because Replace is called on it directly.
            parameters.Add("admin0", name.Replace(",", ""));
            if (SessionService.Session != null)
            {
                parameters.Add("s", SessionService.Session.ToString());
            }
            // The device uid is sent on every call, whether or not a session exists; the partner
            // code is added only when partner data carries one.
            parameters.Add("uid", await SessionService.GetDeviceUid());
            if(SessionService.PartnerData?.Cod_Partner != null)
            {
                parameters.Add("id_p", SessionService.PartnerData.Cod_Partner);
            }


            return await GetAsync<AdminCardResult>("ficha/admin", parameters, cancellationToken);
        }

        // Informe admin
        public async Task<AdminReportResult> GetReportInfo(string name, PurchaseItem purchaseItem, System.Threading.CancellationToken? cancellationToken = null)
        {
            UrlParameters parameters = new UrlParameters();
            parameters.Add("admin0", name.Replace(",", ""));
            // The pattern test doubles as a null check. The contract type is sent only for the two
            // essential-report Lint values, so any other product leaves "tc" out.
            if (purchaseItem is PurchaseItem && (purchaseItem.Lint == Lint.INFORME_ESENCIAL || purchaseItem.Lint == Lint.INFORME_ESENCIAL_ADMIN))
            {
                parameters.Add("tc", purchaseItem.ContractType);
            }
            if (SessionService.Session != null)
            {
                parameters.Add("s", SessionService.Session.ToString());
            }

            parameters.Add("uid", await SessionService.GetDeviceUid());
            if (SessionService.PartnerData?.Cod_Partner != null)
            {
                parameters.Add("id_p", SessionService.PartnerData.Cod_Partner);
            }

            return await GetAsync<AdminReportResult>("informe/admin", parameters, cancellationToken);

        }
    }
}
