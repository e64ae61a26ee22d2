/*
 * Supplies a list of contracts for binding. The constructor seeds Contratos with one fixed annual
 * entry, so every new instance shows that same contract; ContratoModel is a plain nested data
 * holder whose description carries its own line breaks.
 */
using System;
using System.Collections.Generic;
using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Data.Interfaces.User.Model;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.ViewModels.Base;
using Xamarin.Forms;

namespace CyvoVik.XForms.UserProfile
{
	public class ContractViewModel : BaseViewModel
	{

		/// <summary>
		/// A plain List behind an auto-property, so adding, removing or replacing it later does not
		/// notify bound views.
		/// </summary>
		public List<ContratoModel> Contratos { get; set; }

		public ContractViewModel() : base()
		{
			Contratos = new List<ContratoModel>();
			this.Contratos.Add(new ContratoModel()
			{
				TipoContrato = "ANUAL",
				Descripcion = "Fichas de Empresa ilimitadas. " + Environment.NewLine + "80 Informes de empresa. " + Environment.NewLine + "80 Informes de administradores. " + Environment.NewLine + "20 % Dto en Micro bases de marketing.",
				Fecha = new DateTime(2016, 6, 17)
			});
			
		}

		public class ContratoModel
		{
		
			public string TipoContrato { get; set; }

			public string Descripcion { get; set; }

			public DateTime Fecha { get; set; }
		}
	}
}
