/*
 * Closes the generic ModelBoundContentPage over MenuViewModel, adding no members.
 */
namespace CyvoVik.XForms.Pages.Menu
{
	using ViewModels.Menu;

	public class MenuRootPageXaml : ModelBoundContentPage<MenuViewModel>
	{
	}
}
