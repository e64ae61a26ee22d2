// Stand-in for SlideOverKit's IMenuContainerPage (package not served here): a page that holds a
// slide menu. The library's page renderer fills ShowMenuAction and HideMenuAction; here
// SlideMenuView does it when the page joins the running Application's tree or appears.
using System;

namespace SlideOverKit
{
    public interface IMenuContainerPage
    {
        SlideMenuView SlideMenu { get; set; }

        Action ShowMenuAction { get; set; }

        Action HideMenuAction { get; set; }

        /// <summary>Called with true when the menu shows and false when it hides.</summary>
        Action<bool> VisibilityChanged { get; set; }
    }
}
