/*
 * Turns a user-data service result into a paged profile view model. UserViewModelBuilder.Build
 * walks the result's value groups in order and converts each through InfoBlocksBuilder into one
 * InfoGroup page; UserProfileViewModel then exposes those pages and picks the visible one by
 * CurrentPageIndex.
 */
using System.Collections.Generic;
using CyvoVik.XForms.Data.Exceptions;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.ViewModels.Base;
using Xamarin.Forms;

using CyvoVik.XForms.Data.Interfaces.User.Model;
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;
using CyvoVik.XForms.Data.Interfaces;
using CyvoVik.XForms.ViewModels.InfoBlocks;

namespace CyvoVik.XForms.ViewModels.UserProfile
{
	public class UserProfileViewModel : BaseViewModel
	{
		public IList<InfoGroup> Pages { get; set; } = new List<InfoGroup>();

		public UserProfileViewModel() : base() { }

		public InfoGroup CurrentPage
		{
			get
			{
				// The index is not range-checked here: with no pages, as after a null response,
				// the list indexer throws ArgumentOutOfRangeException.
				return Pages[CurrentPageIndex];
			}
		}

		public int CurrentPageIndex { get; set; }
	}

	public class UserViewModelBuilder
	{
		public static UserProfileViewModel Build(UserDataResult serviceResponse)
		{
			UserProfileViewModel result = new UserProfileViewModel();

			// A null response yields a view model with an empty Pages list.
			if (serviceResponse == null)
				return result;

			// A missing Datos_Usuario or Agrupacion also ends with zero pages.
			var groups = serviceResponse?.Datos_Usuario?.Agrupacion ?? new List<ValueGroup>();

			foreach(var group in groups)
			{
				var page = InfoBlocksBuilder.Build(group);

				result.Pages.Add(page);
			}

			return result;
		}

	}
}
