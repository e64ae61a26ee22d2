/*
 * Models the purchase flow. PurchaseInfoResult carries a consumption notice with a description and
 * purchase modes. PaymentReference returns a payment reference with an action, UrlOk and UrlKo
 * addresses and name/value parameters. VerifyPaymentResult reports Banco, EstadoPago and
 * ErrorBanco codes. PaymentResult is an outcome the client builds itself through three factory
 * methods, pairing a PurchaseItem with a status. MicroDBKey holds an id and four coordinate
 * values.
 */
using System.Collections.Generic;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CyvoVik.XForms.Data.Interfaces.Payment.Model
{
	public class ReferenciaPago
	{
		public string IdPago { get; set; }
		public int Banco { get; set; }

		public string Action { get; set; }

        public string UrlOk { get; set; }

        public string UrlKo { get; set; }

		public IEnumerable<PaymentReferenceParameter> Parameters { get; set; }
	}

    public class PaymentReference : BaseResult
    {
		public ReferenciaPago ReferenciaPago {get; set;}
    }

    public class PaymentResult
    {
        /// <summary>
        /// Only a successful result carries an item; the cancelled and failed factories store null.
        /// </summary>
        public static PaymentResult PaymentSuccess(PurchaseItem item)
        {
            return new PaymentResult(item, PaymentStatus.Successful);
        }

        public static PaymentResult PaymentCancelled()
        {
            return new PaymentResult(null, PaymentStatus.Cancelled);
        }

		/// <summary>
		/// error is optional and stays null when omitted.
		/// </summary>
		public static PaymentResult PaymentFailed(string error = null)
        {
			return new PaymentResult(null, PaymentStatus.Failed, error);
        }

        /// <summary>
        /// Protected, so outside code builds results only through the three factories or a
        /// subclass.
        /// </summary>
        protected PaymentResult(PurchaseItem item, PaymentStatus status, string errorMessage = null)
        {
            this.Item = item;
            this.Status = status;
            this.ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Private setters keep the item, status and message fixed after construction.
        /// </summary>
        public PurchaseItem Item { get; private set; }

        public PaymentStatus Status { get; private set; }

        public string ErrorMessage { get; private set; }
    }

	public class MicroDBKey
	{
		public string Id { get; set; }

        public double DLLon { get; set; }

        public double DLLat { get; set; }

        public double URLon { get; set; }

        public double URLat { get; set; }
	}

    public class PurchaseItem
	{	
		public string Key { get; set; }

		public MicroDBKey MicroDBKey { get; set; }

		public string Name { get; set; }

		public string Price { get; set; }

		public string ContractType	{ get; set; }

		public PurchaseType PurchaseType { get; set; }

		public PaymentMethod PaymentMethod { get; set; }

        public Lint Lint { get; set; }
	}



    public class VerifyPaymentResult : BaseResult
    {
		public VerificaPago VerificaPago {get; set;}
    }

	public class VerificaPago
	{
		public int Banco { get; set; }
		public int EstadoPago { get; set; }
		public int ErrorBanco { get; set; }
	}

    public class DescripcionItem
    {
        public string Texto { get; set; }

        public string Link { get; set; }
    }

    public class ModoResult
    {
		public string Titulo { get; set; }

        public string Texto_Boton { get; set; }

        public string Desc_Texto_Precio { get; set; }

        public string Texto_Precio { get; set; }

        public IList<DescripcionItem> Descripcion { get; set; }

        public string Tipo_Contrato { get; set; }

        /// <summary>
        /// Json.NET reads and writes Lint by its member name rather than its number;
        /// PurchaseItem.Lint carries no such attribute.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public Lint Lint { get; set; }
	}

    public class ModalidadesCompraResult
    {
        public IList<ModoResult> Modos { get; set; }
    }

    public class DescripcionResult
    {
        public string Titulo { get; set; }
        public IList<DescripcionItem> Descripcion { get; set; }
    }

    public class AvisoConsumoResult
    {
        public string Id { get; set; }
        public MicroDBKey MicroDBKey { get; set; }

		public DescripcionResult Descripcion { get; set; }

		public ModalidadesCompraResult Modalidades_Compra { get; set; }
	}    

    public class PurchaseInfoResult : BaseResult
    {
        public AvisoConsumoResult Aviso_Consumo { get; set; }
    }

    public class PaymentReferenceParameter
	{
		public string Name { get; set; }

		public string Value { get; set; }
	}
}
