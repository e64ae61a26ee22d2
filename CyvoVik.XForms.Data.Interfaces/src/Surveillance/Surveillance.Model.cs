/*
 * Models surveillance data: a request naming a type and a company NIF, and notification settings
 * for a device and user. It also holds a settings response with a success flag, and a paged list
 * of watched entities with ini, resultados_pagina and hayMas values.
 */
using System.Collections.Generic;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CyvoVik.XForms.Data.Interfaces.Surveillance
{
	public class SurveillanceRequestModel
	{
		public SurveillanceRequestModel ()
		{
            
		}

        public SurveillanceTypeEnum Tipo { get; set; }

        public string NIF_Empresa { 
			get ; 
			set;
		}
	}

	public class SurveillanceSettings
	{
		public SurveillanceSettings()
		{
			
		}

		public bool PushNotification { get; set; }

		public bool EmailNotification { get; set; }

		public string DeviceUid { get; set; }

		public int UserId { get; set; }
	}

	public class SurveillanceSettingsResult : BaseResult
	{
		public bool Success
		{ 
			get
			{
				// True only when Resultado is 1; Control must be set, as it is read without a null
				// check.
				if (this.Control.Resultado != 1)
				{
					return false;
				}

				return true;
			}
		}
	}

	public class SurveillanceResult : BaseResult
	{
		public Surveillance_List Lista_Entidades{ get; set;}
	}

		public class Surveillance_List
		{
			public List<Surveillance_Item> Entidad {get; set;}

			public int ini { get; set; } 

			public int resultados_pagina { get; set; }

			public int hayMas { get; set; }
		}

			public class Surveillance_Item 
			{
				public string Id_Vigilancia {get;set;}
				public string NIF {get;set;}
				public string Oid_Publicacion {get;set;}
				public string Razon_Social {get;set;}
			}
}
