using CyvoVik.XForms.Data.Interfaces;
using CyvoVik.XForms.Models;
using CyvoVik.XForms.Services;
using CyvoVik.XForms.Services.Interfaces;
using CyvoVik.XForms.ViewModels.Bookmark;
using CyvoVik.XForms.Web.Headers;
using SlideOverKit;
using Xamarin.Forms;

namespace CyvoVik.XForms.Pages.Bookmark
{
	/// <summary>
	/// Non-generic abstract base binding the page to BookmarkViewModel, so XAML can derive from a
	/// closed generic type.
	/// </summary>
	public abstract class BookmarkPageXaml : ModelBoundContentPage<BookmarkViewModel>
	{
	}
}
