/*
 * Models the user account exchanges: registration and profile-edit requests, billing data, and
 * login, logout, partner, billing and user-data responses. LoginResult returns a SessionDataModel
 * with the session id, names, user type and partner branding, and SetBillingInfoResult reuses that
 * shape. The Success flags and PushNotifications each compare a server value with 1.
 */
using System.Collections.Generic;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;

namespace CyvoVik.XForms.Data.Interfaces.User.Model
{
    public class BillingInfo
    {   
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string NIF { get; set; }

        public string Company { get; set; }

        public string BusinessName { get; set; }

        public string Address { get; set; }

        public string City { get; set; }

        public string Province { get; set; }

        public string Country { get; set; }

        public string PostCode { get; set; }

        public string PhoneNumber { get; set; }

        public string Email { get; set; }

        public bool AcceptConditions { get; set; }

        public bool AcceptMailing { get; set; }

        public string ContractType { get; set; }
    }

    /// <summary>
    /// Inherits LoginResult unchanged, so a billing update answer is read with the same User
    /// session block as a login.
    /// </summary>
    public class SetBillingInfoResult: LoginResult
    {
    }

	/// <summary>
	/// Register Information
	/// </summary>
	public class RegisterModel
	{	
		public string Nombre { get; set; }

		public string Apellido { get; set; }

		public string NIF { get; set; }

		public string Tlf { get; set; }

		public string Email { get; set; }

		public string Password { get; set; }
	}


	public class EditUserInfoResult : BaseResult
	{
		public bool Success
		{ 
			get
			{
				// True only when Resultado is 1; Control is read without a null check, so it must
				// be present.
				if (this.Control.Resultado != 1)
				{
					return false;
				}

				return true;
			}
		}
	}

	public class LoginPartnerResult : BaseResult
	{
		public PartnerDataModel Partner {get;set;}
	}

		public class PartnerDataModel
		{
			public string Ico_Part_Peque {get;set;}
			public string Desc_Partner {get;set;}
			public string Cod_Partner {get;set;}
			public string Ico_Part_Grand {get;set;}
		}

	public class LogOutResult: BaseResult {
		public bool Success
		{ 
			get
			{
				// Same rule as EditUserInfoResult.Success: Resultado must be 1, and Control must
				// be present.
				if (this.Control.Resultado != 1)
				{
					return false;
				}

				return true;
			}
		}
	}



	public class LoginResult : BaseResult
	{
		public SessionDataModel User { get; set; }
	}

		public class SessionDataModel
		{
			public PartnerDataModel Partner { get; set; }

			public string NOMBRE { get; set; }

			public string ID_SESS { get; set; }

            public string APELL { get; set; }

            public string EMAIL { get; set; }

            public string USER { get; set; }

            public string TIPO_USUARIO { get; set; }

            public string RECONEC { get; set; }
		}

	public class UserDataResult : BaseResult
	{
		public UserData Datos_Usuario {get;set;}

			/// <summary>
			/// Nested inside UserDataResult, so outside code refers to it as
			/// UserDataResult.UserData.
			/// </summary>
			public class UserData
			{
				/// <summary>
				/// Holds the user's data as the same ValueGroup tree used for company labels.
				/// </summary>
				public IList<ValueGroup> Agrupacion {get;set;}

				public string Notifica_Push {get;set;}
				/// <summary>
				/// True only when Notifica_Push is exactly the string "1"; null or any other text
				/// gives false.
				/// </summary>
				public bool PushNotifications { get { return "1".Equals (this.Notifica_Push); } }
			}
	}
	public class UserInfoModel
	{
		public string Nombre { get; set; }

        public string Apellidos { get; set; }

        public string Tlf { get; set; }

        public string NIF { get; set; }

		public string New_Email { get; set; }

		public string Old_Email { get; set; }

		public string Password { get; set; }
	}

	public class UserModel
	{
		public string Name { get; set; }

		public string Username { get; set; }
	}
}
