/*
 * Exposes four integer counters and one decimal amount as bindable view-model state. Each setter
 * passes through the base SetProperty, so a bound view is told when a value changes; nothing in
 * this class loads or computes the values, so they stay at zero until something assigns them.
 */
using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Data.Interfaces.User.Model;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.ViewModels.Base;
using Xamarin.Forms;

namespace CyvoVik.XForms.UserProfile
{
	public class BalanceViewModel : BaseViewModel
	{
		public BalanceViewModel() : base() { }

		#region Propiedades

		public int mInformesEmpresa;
		public int InformesEmpresa
		{
			get { return mInformesEmpresa; }
			set { SetProperty(ref mInformesEmpresa, value); }
		}

		public int mInformesAdministrador;
		public int InformesAdministrador
		{
			get { return mInformesAdministrador; }
			set { SetProperty(ref mInformesAdministrador, value); }
		}

		public int mFichasEmpresa;
		public int FichasEmpresa
		{
			get { return mFichasEmpresa; }
			set { SetProperty(ref mFichasEmpresa, value); }
		}

		public int mFichasAdministrador;
		public int FichasAdministrador
		{
			get { return mFichasAdministrador; }
			set { SetProperty(ref mFichasAdministrador, value); }
		}

		/// <summary>
		/// Stored as decimal rather than double so the amount keeps exact base-ten digits when
		/// assigned and shown.
		/// </summary>
		public decimal mSaldoDisponible;
		public decimal SaldoDisponible
		{
			get { return mSaldoDisponible; }
			set { SetProperty(ref mSaldoDisponible, value); }
		}

		#endregion
	}
}
