/*
 * Looks up the MicroBD identifier record for the id given at construction, then downloads or
 * emails the list that record names. The record is fetched once and cached, so whichever method
 * runs first does the lookup and later calls reuse it.
 */
using System;
using System.Threading.Tasks;
using System.Linq.Expressions;

using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Utils;
using CyvoVik.XForms.Data.Interfaces.MicroDB.Model;
using CyvoVik.XForms.ViewModels.Base;
using static CyvoVik.XForms.Data.Services;

namespace CyvoVik.XForms.ViewModels.MicroDB
{
	public class MicroDBActionPageViewModel : BaseViewModel
	{
		string Id { get; set; }

		MicroBDIdResult MicroBDId { get; set; }

		public MicroDBActionPageViewModel(string id) : base(null)
		{
			Id = id;
		}

		/// <summary>
		/// Service errors reach the caller unchanged; IsBusy is cleared in finally either way.
		/// </summary>
		public async Task GetMicroDB()
		{
			this.IsBusy = true;

			try
			{
				if (MicroBDId == null)
				{
					MicroBDId = await MicroDBService.GetMicroBDId(Id);
				}

				return;
			}
			catch
			{
				throw;
			}
			finally
			{
				this.IsBusy = false;
			}
		}

		public async Task Download()
		{
			this.IsBusy = true;

			try
			{
				if (MicroBDId == null)
				{
					this.MicroBDId = await MicroDBService.GetMicroBDId(Id);
				}

				// Uses IdListado from the cached record, not the constructor id.
				await MicroDBService.DownloadMicroDB(MicroBDId.IdListado);

				return;
			}
			catch
			{
				throw;
			}
			finally
			{
				this.IsBusy = false;
			}
		}

		public async Task SendToEmail()
		{
			this.IsBusy = true;

			try
			{
				if (MicroBDId == null)
				{
					this.MicroBDId = await MicroDBService.GetMicroBDId(Id);
				}

				await MicroDBService.EmailMicroDB(MicroBDId.IdListado);

				return;
			}
			catch
			{
				throw;
			}
			finally
			{
				this.IsBusy = false;
			}
		}
	}
}
