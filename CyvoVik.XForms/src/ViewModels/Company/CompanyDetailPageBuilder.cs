/*
 * Turns a company search result into a detail page. It fetches the card info for the result's NIF,
 * wraps it in a CompanyViewModel, shows any non-default server message as a toast, and returns the
 * page. Any exception, including a cancelled request, ends in null instead of a page, so callers
 * must check for null.
 */
using System;
using System.Threading.Tasks;
using CyvoVik.XForms.ViewModels.Browser;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Data.Interfaces.Company.Model;

using CyvoVik.XForms.ViewModels.Company;
using CyvoVik.XForms.Data.Interfaces.Company;
using CyvoVik.XForms.Pages.Company;
using System.Threading;
using Plugin.Geolocator;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
namespace CyvoVik.XForms.ViewModels.Company
{
    public class CompanyDetailPageBuilder
    {
        public async static Task<CompanyMasterPage> Build(ICompanyDetailService companyDetailService, ICompanyResultViewModel companyResult, CancellationToken? cancellationToken = null)
        {
            try
            {
                var details = await companyDetailService.GetCardInfo(companyResult.CompanyItem.NIF, cancellationToken);
                // NIF and name come from the fetched card, not from companyResult. If the card
                // lacks Etiqueta or Interno, the two-argument CompanyViewModel constructor throws
                // and the catch below returns null.
                var model = new CompanyViewModel(new CompanyListItem()
                {
                    NIF = details.Etiqueta?.Interno?.InfoExtra?.NIF,
                    Nombre = details.Etiqueta?.Interno?.InfoExtra?.Denominacion
                }, details);
                
                // Any return message other than the default one is shown to the user, but the page
                // is still built.
                if (details.Control.Des_Retorno != CyvoVik.XForms.Statics.UserInfo.DEFAULT_RESPONSE)
                    Toast.ShowPopUp(details.Control.Des_Retorno);

                return new CompanyMasterPage(model);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
