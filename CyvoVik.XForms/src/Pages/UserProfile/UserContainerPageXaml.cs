/*
 * Closes the generic ModelBoundContentPage over UserProfileViewModel, adding no members.
 */
namespace CyvoVik.XForms.Pages.UserProfile
{
	using ViewModels.UserProfile;

	public class UserContainerPageXaml : ModelBoundContentPage<UserProfileViewModel>
	{
	}
}
