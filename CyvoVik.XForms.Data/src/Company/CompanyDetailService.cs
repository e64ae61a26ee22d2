/*
 * Fetches company card and report data, and triggers the report e-mail and the PDF download, all
 * keyed by cif. Each method builds UrlParameters from the cif plus SessionService state and calls
 * the inherited GetAsync on its own endpoint. GetCardInfo and GetReportInfo then pass the returned
 * Etiqueta to FixInfoExtra. That method rewrites the InfoExtra fields in place through DecodeField
 * before the result is returned.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Interfaces.Company;
using CyvoVik.XForms.Data.Interfaces.Company.Model;
using static CyvoVik.XForms.Data.Services;

namespace CyvoVik.XForms.Data.Company
{
	public class CompanyDetailService : BaseService, ICompanyDetailService
	{
		public async Task<CompanyCardResult> GetCardInfo(string cif, CancellationToken? cancellationToken)
		{
			var parameters = new UrlParameters();
			parameters.Add("q", cif);
			if (SessionService.Session != null)
			{
				parameters.Add("s", SessionService.Session.ToString());
			}

			parameters.Add("uid", await SessionService.GetDeviceUid());
			if (SessionService.PartnerData?.Cod_Partner != null)
			{
				parameters.Add("id_p", SessionService.PartnerData.Cod_Partner);
			}

			var result = await GetAsync<CompanyCardResult>("ficha/empresa", parameters, cancellationToken);
			FixInfoExtra(result.Etiqueta);
			return result;
		}

		private void FixInfoExtra(CompanyTagData result)
		{
			// The null-conditional chain turns a missing tag, Interno or InfoExtra into a no-op
			// instead of an error.
			var info = result?.Interno?.InfoExtra;
			if (info != null)
			{
				// Each field is overwritten on the same object, so the caller's result already
				// holds the DecodeField output.
				info.NIF = DecodeField(info.NIF);
				info.Denominacion = DecodeField(info.Denominacion);
				info.Direccion = DecodeField(info.Direccion);
				info.Localidad = DecodeField(info.Localidad);
				info.CP = DecodeField(info.CP);
				info.Cod_Provincia = DecodeField(info.Cod_Provincia);
				info.Cod_Pais = DecodeField(info.Cod_Pais);
			}
		}

		public async Task EmailReport(string cif, CancellationToken? cancellationToken)
		{
			var parameters = new UrlParameters();
			parameters.Add("q", cif);
			// Here, and in DownloadReport and GetReportInfo, s is added without the null check
			// that GetCardInfo uses, so these calls expect an active session. This method also
			// reads the e-mail address from SessionData.
			parameters.Add("e", SessionService.SessionData.EMAIL);
			parameters.Add("s", SessionService.Session.ToString());

			parameters.Add("uid", await SessionService.GetDeviceUid());
			if (SessionService.PartnerData?.Cod_Partner != null)
			{
				parameters.Add("id_p", SessionService.PartnerData.Cod_Partner);
			}

			// The typed result is discarded. The call matters for its effect, and failures still
			// surface as exceptions raised while the response is processed.
			await GetAsync<CompanyCardResult>("informe/email", parameters, cancellationToken);
		}

		public async Task DownloadReport(string cif, CancellationToken? cancellationToken)
		{
			var parameters = new UrlParameters();
			parameters.Add("q", cif);
			parameters.Add("s", SessionService.Session.ToString());

			parameters.Add("uid", await SessionService.GetDeviceUid());
			if (SessionService.PartnerData?.Cod_Partner != null)
			{
				parameters.Add("id_p", SessionService.PartnerData.Cod_Partner);
			}

			var result = await GetAsync<CompanyReportPdf>("informe/pdfempresa", parameters, cancellationToken);
			// Segments splits the URI path. For a path /files/2/x.pdf the segments are /, files/,
			// 2/ and x.pdf, so the name is x.pdf. Url_Informe must be an absolute URI, or the Uri
			// constructor throws.
			var fileName = new Uri(result.Url_Informe).Segments.Last();
			await DownloadFile(result.Url_Informe, fileName);
		}

		public async Task<CompanyReportResult> GetReportInfo (string cif, Interfaces.Payment.Model.PurchaseItem purchaseItem, CancellationToken? cancellationToken)
		{
			var parameters = new UrlParameters();
			parameters.Add("q", cif);

			if (purchaseItem != null)
			{
				// Only the OtherCountries and FranceBasic lines send tc, carrying the purchase's
				// ContractType. Other Lint values, or a null purchaseItem, send no tc.
				switch (purchaseItem.Lint)
				{
					case Interfaces.Common.Model.Lint.OtherCountries:
					case Interfaces.Common.Model.Lint.FranceBasic:
						parameters.Add("tc", purchaseItem.ContractType);
						break;
				}
			}

			parameters.Add("s", SessionService.Session.ToString());

			parameters.Add("uid", await SessionService.GetDeviceUid());
			if (SessionService.PartnerData?.Cod_Partner != null)
			{
				parameters.Add("id_p", SessionService.PartnerData.Cod_Partner);
			}

			var result = await GetAsync<CompanyReportResult>("informe/empresa", parameters, cancellationToken);
			FixInfoExtra(result.Etiqueta);
			return result;
		}
	}
}
