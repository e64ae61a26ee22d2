namespace CyvoVik.XForms.Pages.Browser
{
    using System;

    using CyvoVik.XForms.ViewModels.Browser;

    using SlideOverKit;

    /// <summary>
    /// A XAML page for the LocationTabbedPageXaml.
    /// </summary>
    public abstract class LocationTabbedPageXaml : ModelBoundContentPage<LocationTabbedViewModel>, IMenuContainerPage
    {
        /// <summary>
        /// Gets or sets the HideMenuAction.
        /// </summary>
        ///
        /// <value>The hide menu action.</value>
        public abstract Action HideMenuAction { get; set; }

        /// <summary>
        /// Gets or sets the ShowMenuAction.
        /// </summary>
        ///
        /// <value>The show menu action.</value>
        public abstract Action ShowMenuAction { get; set; }

        /// <summary>
        /// Gets or sets the SlideMenu.
        /// </summary>
        ///
        /// <value>The slide menu.</value>
        public abstract SlideMenuView SlideMenu { get; set; }

        /// <summary>
        /// Gets or sets the VisibilityChanged.
        /// </summary>
        ///
        /// <value>The visibility changed.</value>
        public abstract Action<bool> VisibilityChanged { get; set; }
    }
}
