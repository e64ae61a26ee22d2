/*
 * Defines an empty abstract page type whose bound view model is BookmarkViewModel, for concrete
 * bookmark pages to derive from.
 */
using CyvoVik.XForms.Data.Interfaces;
using CyvoVik.XForms.ViewModels.Bookmark;
using SlideOverKit;
using Xamarin.Forms;

namespace CyvoVik.XForms.Pages.Bookmark
{
	public abstract class BookmarkPageXaml : ModelBoundContentPage<BookmarkViewModel>
	{
	}
}
