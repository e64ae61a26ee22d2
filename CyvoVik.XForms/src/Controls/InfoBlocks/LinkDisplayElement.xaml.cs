/*
 * Shows a person's upper-cased name and title from a PersonInfo, and on a tap follows that
 * person's link through Linker.FollowLink. The constructor reads RedirectTo to choose between a
 * company target and a person target, and it adds a link icon only when there is a redirect key. A
 * tap goes through Action, which lets only one Redirect run at a time across every instance.
 * Redirect then builds the view model that is handed to the linker.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using CyvoVik.XForms.ViewModels.Admin;
using CyvoVik.XForms.ViewModels.Base;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using ImageCircle.Forms.Plugin.Abstractions;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LinkDisplayElement : ContentView
    {
		private PersonInfo personInfo;
		/// <summary>
		/// Only TO_FICHA_ADM and TO_FICHA_EMP set this; any other RedirectTo leaves it false, so
		/// Redirect treats that case as a person link.
		/// </summary>
		bool IsCompany;

        public LinkDisplayElement(PersonInfo personInfo)
        {
            InitializeComponent();
            BackgroundColor = Palette.FrameColor;
            this.personInfo = personInfo;
            personName.Text = personInfo.Name?.ToUpper();
            personTitle.Text = personInfo.Title;
            switch (personInfo.RedirectTo)
            {
                case Lint.TO_FICHA_ADM:
                    // The icon appears only with a non-empty key, which is the same test Redirect
                    // uses before following anything.
                    if (!string.IsNullOrEmpty(personInfo.RedirectKey))
                    {
                        lintIconContainer.Children.Add(new Image
                        {
                            WidthRequest = 24,
                            HeightRequest = 24,
                            Source = ImageNames.USER_LINK_ICON,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.CenterAndExpand
                        });
                    }
                    IsCompany = false;
                    break;
                case Lint.TO_FICHA_EMP:
                    if (!string.IsNullOrEmpty(personInfo.RedirectKey))
                    {
                        lintIconContainer.Children.Add(new Image
                        {
                            WidthRequest = 24,
                            HeightRequest = 24,
                            Source = ImageNames.COMPANY_LINK_ICON,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.CenterAndExpand
                        });
                    }
                    IsCompany = true;
                    break;
            }
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1,
                Command = new Command(() => {
                    Action();
                })
            });
        }

        /// <summary>
        /// This is static with one slot, so all LinkDisplayElement instances share it.
        /// </summary>
        private static System.Threading.SemaphoreSlim SemaforIn = new System.Threading.SemaphoreSlim(1);
        private async Task Action() {
            var currentViewModel =(BaseViewModel)App.Current.Navigation.NavigationStack.LastOrDefault().BindingContext;
			// Wait(0) returns false at once while another redirect holds the slot, so that tap is
			// dropped rather than queued.
			if (SemaforIn.Wait(0)) {
                await Redirect();
                SemaforIn.Release();
			}
		}

        public async Task Redirect() {
			if (!string.IsNullOrEmpty(personInfo.RedirectKey))
			{
				if (IsCompany)
				{
					// The company target needs only the key, while the person target below is
					// built from the whole PersonInfo.
					CyvoVik.XForms.Utils.Enum.Linker.FollowLink(personInfo.RedirectTo, new App.LinkCompanyResultViewModel(personInfo.RedirectKey));
				}
				else
				{
					CyvoVik.XForms.Utils.Enum.Linker.FollowLink(personInfo.RedirectTo, new PeopleDisplayAdminResultViewModel(personInfo));
				}
			}
		}

		/// <summary>
		/// Adapts a PersonInfo to IAdminResultViewModel through a Source whose only set field is
		/// Nombre, copied from Name.
		/// </summary>
		class PeopleDisplayAdminResultViewModel : IAdminResultViewModel
		{
			public PeopleDisplayAdminResultViewModel(PersonInfo personInfo)
			{
				Source = new Data.Interfaces.Browser.AdministratorBrowse.Model.AdministratorListItem
				{
					Nombre = personInfo.Name
				};
			}
			public Data.Interfaces.Browser.AdministratorBrowse.Model.AdministratorListItem Source { get; private set; }
		}
    }
}
