/*
 * Talks to the payment endpoints under "sgc/": it fetches purchase information for a company
 * report, an administrator report or a micro-database area, obtains a payment reference, verifies
 * a payment, and hands payments to the dynamic payment service. The three purchase-info methods
 * share one URI and differ only in the type parameter t and their key parameters.
 * GetPaymentReference sends the same key parameters, taken from a PurchaseItem. Each request adds
 * the session only when one exists, always adds the device UID, and adds the partner code when
 * partner data has one.
 */
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Interfaces.Payment;
using CyvoVik.XForms.Data.Interfaces.Payment.Model;
using static CyvoVik.XForms.Data.Services;

namespace CyvoVik.XForms.Data.Payment
{
    public class PaymentService : BaseService, IPaymentService
    {
        private const string PURCHASE_INFO_URI = "sgc/infoconsumo";

        private const string PAYMENT_REFERENCE_URI = "sgc/referenciapago";

        private const string VERIFY_PAYMENT_URI = "sgc/verificacionpago";

        private const string PAYPAL_PURCHASE_URI = "sgc/paypal";

        private const string CARD_PURCHASE_URI = "sgc/tj";

        /// <summary>
        /// Query parameter names reused by the requests below: t selects the purchase type, s
        /// carries the session, uid the device and id_p the partner.
        /// </summary>
        private const string TYPE_PARAMETER_NAME = "t";
        private const string SESSION_PARAMETER_NAME = "s";
        private const string UID_PARAMETER_NAME = "uid";
        private const string PARTNER_ID_PARAMETER_NAME = "id_p";

        /// <summary>
        /// Compra de informe de empresa
        /// </summary>
        /// <param name="cif"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<PurchaseInfoResult> GetCompanyReportPurchaseInfoAsync(string cif, CancellationToken? cancellationToken)
        {
            // t=1 selects a company report, identified by its cif in q.
            var parameters = new UrlParameters
            {
                {TYPE_PARAMETER_NAME, "1"},
                {"q", cif}
            };

            // Without a session the s parameter is simply left out; uid is sent either way.
            if (SessionService.Session != null)
                parameters.Add(SESSION_PARAMETER_NAME, SessionService.Session.ToString());

            parameters.Add(UID_PARAMETER_NAME, await SessionService.GetDeviceUid());

            if (SessionService.PartnerData?.Cod_Partner != null)
                parameters.Add(PARTNER_ID_PARAMETER_NAME, SessionService.PartnerData.Cod_Partner);

            var result = await GetAsync<PurchaseInfoResult>(PURCHASE_INFO_URI, parameters, cancellationToken);

            return result;
        }

        /// <summary>
        /// Compra de informe de administrador
        /// </summary>
        /// <param name="name"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<PurchaseInfoResult> GetAdministratorReportPurchaseInfoAsync(string name, CancellationToken? cancellationToken)
        {
            // t=2 selects an administrator report, keyed by the name in admin0.
            var parameters = new UrlParameters
            {
                {TYPE_PARAMETER_NAME, "2"},
                {"admin0", name}
            };

            if (SessionService.Session != null)
                parameters.Add(SESSION_PARAMETER_NAME, SessionService.Session.ToString());

            parameters.Add(UID_PARAMETER_NAME, await SessionService.GetDeviceUid());

            if (SessionService.PartnerData?.Cod_Partner != null)
                parameters.Add(PARTNER_ID_PARAMETER_NAME, SessionService.PartnerData.Cod_Partner);

            var result = await GetAsync<PurchaseInfoResult>(PURCHASE_INFO_URI, parameters, cancellationToken);

            return result;
        }

        /// <summary>
        /// Compra de base de datos
        /// </summary>
        /// <param name="downLeftLatitude"></param>
        /// <param name="downLeftLongitude"></param>
        /// <param name="upRightLatitude"></param>
        /// <param name="upRightLongitude"></param>
        /// <param name="CNAES_Filters"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<PurchaseInfoResult> GetMicroDBPurchaseInfoAsync(double downLeftLatitude, double downLeftLongitude, double upRightLatitude, double upRightLongitude, string CNAES_Filters, CancellationToken? cancellationToken)
        {
            // t=3 selects a micro-database area by its lower-left and upper-right corners. The
            // invariant culture keeps a decimal point, so 40.4168 is sent as "40.4168" even where
            // the device culture would write "40,4168".
            var parameters = new UrlParameters
            {
                {TYPE_PARAMETER_NAME, "3"},
                {"DLLon", downLeftLongitude.ToString(CultureInfo.InvariantCulture)},
                {"DLLat", downLeftLatitude.ToString(CultureInfo.InvariantCulture)},
                {"URLon", upRightLongitude.ToString(CultureInfo.InvariantCulture)},
                {"URLat", upRightLatitude.ToString(CultureInfo.InvariantCulture)}
            };

            // CNAE is added only when the filter string is not null or empty.
            if (!string.IsNullOrEmpty(CNAES_Filters))
                parameters.Add("CNAE", CNAES_Filters);

            if (SessionService.Session != null)
                parameters.Add(SESSION_PARAMETER_NAME, SessionService.Session.ToString());

            parameters.Add(UID_PARAMETER_NAME, await SessionService.GetDeviceUid());

            if (SessionService.PartnerData?.Cod_Partner != null)
                parameters.Add(PARTNER_ID_PARAMETER_NAME, SessionService.PartnerData.Cod_Partner);

            var result = await GetAsync<PurchaseInfoResult>(PURCHASE_INFO_URI, parameters, cancellationToken);

            // Attaches a MicroDBKey built from the returned Aviso_Consumo.Id and the requested
            // corners, keeping the area with the purchase info. GetPaymentReference later reads
            // the corners back from an item's MicroDBKey. A null result or Aviso_Consumo makes
            // this line throw.
            result.Aviso_Consumo.MicroDBKey = new MicroDBKey()
            {
                Id = result.Aviso_Consumo.Id,
                DLLon = downLeftLongitude,
                DLLat = downLeftLatitude,
                URLon = upRightLongitude,
                URLat = upRightLatitude
            };

            return result;
        }

        /// <summary>
        /// Recuperar la referencia de pago
        /// </summary>
        /// <param name="item"></param>
        /// <param name="method"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<PaymentReference> GetPaymentReference(Interfaces.Payment.Model.PurchaseItem item, Interfaces.Payment.PaymentMethod method, CancellationToken? cancellationToken)
        {
            // Enums are sent as their integer values, the purchase type as t and the method as tp;
            // the contract type goes as tc unchanged.
            var purchaseType = ((int)item.PurchaseType).ToString();
            var paymentType = ((int) method).ToString();
            var contractType = item.ContractType;

            var parameters = new UrlParameters {
                {TYPE_PARAMETER_NAME, purchaseType},
                {"tp", paymentType},
                {"tc", contractType},
            };

            // Adds the key parameters of the matching purchase-info request; any other purchase
            // type sends no key.
            switch (item.PurchaseType)
            {
                case PurchaseType.Administrator:
                    parameters.Add("admin0", item.Key);
                    break;
                case PurchaseType.Company:
                    parameters.Add("q", item.Key);
                    break;
                case PurchaseType.MicroBD:
                    // MicroBD items need a non-null MicroDBKey, such as the one attached by
                    // GetMicroDBPurchaseInfoAsync, or this throws.
                    parameters.Add("DLLon", item.MicroDBKey.DLLon.ToString(CultureInfo.InvariantCulture));
                    parameters.Add("DLLat", item.MicroDBKey.DLLat.ToString(CultureInfo.InvariantCulture));
                    parameters.Add("URLon", item.MicroDBKey.URLon.ToString(CultureInfo.InvariantCulture));
                    parameters.Add("URLat", item.MicroDBKey.URLat.ToString(CultureInfo.InvariantCulture));
                    break;
            }

            if (SessionService.Session != null)
                parameters.Add(SESSION_PARAMETER_NAME, SessionService.Session.ToString());

            parameters.Add(UID_PARAMETER_NAME, await SessionService.GetDeviceUid());

            if (SessionService.PartnerData?.Cod_Partner != null)
                parameters.Add(PARTNER_ID_PARAMETER_NAME, SessionService.PartnerData.Cod_Partner);

            // The reference comes from a different endpoint than the purchase info, but with the
            // same session, uid and partner handling.
            return await GetAsync<PaymentReference>(PAYMENT_REFERENCE_URI, parameters, cancellationToken);
        }

        public async Task<PaymentResult> DoPaymentAsync(PurchaseItem item,
            PaymentMethod paymentMethod,
            CancellationToken? cancellationToken = null)
        {
            // Any exception, including a cancellation exception from the delegated call, becomes a
            // failed PaymentResult instead of propagating.
            try
            {
                switch (paymentMethod)
                {
                    case PaymentMethod.PayPal:

                // PayPal and card payments are delegated to DynamicPaymentService with the same
                // method and token.
                return await DynamicPaymentService.DoPaymentAsync(item, PaymentMethod.PayPal, cancellationToken);

                case PaymentMethod.Card:

                return await DynamicPaymentService.DoPaymentAsync(item, PaymentMethod.Card, cancellationToken);

                case PaymentMethod.Domi:


                // Domi payments are reported as successful at once; no request is made here.
                return PaymentResult.PaymentSuccess(item);

                default:

                // Any other method fails without a request.
                return PaymentResult.PaymentFailed();
                }
            }
            catch
            {
                return PaymentResult.PaymentFailed();
            }
        }

        /// <summary>
        /// Verificar el estado de un pago
        /// </summary>
        /// <param name="paymentId">Identificador del pago</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<VerifyPaymentResult> VerifyPaymentAsync(string paymentId, CancellationToken? cancellationToken)
        {
            // Verification is keyed only by the payment id in id_pago, with no t parameter.
            var parameters = new UrlParameters { { "id_pago", paymentId } };

            if (SessionService.Session != null)
                parameters.Add(SESSION_PARAMETER_NAME, SessionService.Session.ToString());

            parameters.Add(UID_PARAMETER_NAME, await SessionService.GetDeviceUid());

            if (SessionService.PartnerData?.Cod_Partner != null)
                parameters.Add(PARTNER_ID_PARAMETER_NAME, SessionService.PartnerData.Cod_Partner);

            return await GetAsync<VerifyPaymentResult>(VERIFY_PAYMENT_URI, parameters, cancellationToken);
        }
    }
}
