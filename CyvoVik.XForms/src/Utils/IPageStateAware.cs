/*
 * Declares a single callback that implementers run when the application resumes.
 */
namespace CyvoVik.XForms.Utils
{
	public interface IPageStateAware
	{
        void OnResumeApplication();
	}
}
