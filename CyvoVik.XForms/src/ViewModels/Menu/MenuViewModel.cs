/*
 * Exposes the signed-in user's name, label and menu-item visibility for the side menu, all
 * computed on each read from the shared UserInfo session. The constructor subscribes to the
 * session's data-changed event and re-announces every property, so bindings refresh whenever the
 * session data changes.
 */
using System;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Utils.Enum;
using CyvoVik.XForms.ViewModels.Base;
using CyvoVik.XForms.Views;

using Xamarin.Forms;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Application = Xamarin.Forms.Application;
using CyvoVik.XForms.Data.Interfaces.Session;

namespace CyvoVik.XForms.ViewModels.Menu
{
    public class MenuViewModel : BaseViewModel
    {
        public  string Usuario
        {
            get
            {
                // A guest has no user name to show.
                if (UserInfo.Type != UserInfo.UserType.GUEST)
                {
                    return UserInfo.SessionData.USER;
                }
                return (String.Empty);
            }
        }

        public string Nombre
        {
            get
            {
                if (UserInfo.Type != UserInfo.UserType.GUEST)
                {
                    // First name and surname joined by one space; a guest gets "Invitado" instead.
                    return  string.Format("{0} {1}", UserInfo.SessionData.NOMBRE, UserInfo.SessionData.APELL);
                }
                return ("Invitado");
            }
        }

        /// <summary>
        /// A guest gets an empty string, a signed-in non-partner gets "Usuario", and a partner gets
        /// the partner description.
        /// </summary>
        public string Subtitulo
        {
            get
            {
                if (UserInfo.Type != UserInfo.UserType.GUEST)
                {
                    if (!UserInfo.IsPartner())
                    {
                        return ("Usuario");
                    }
                    else
                    {
                        return (UserInfo.PartnerData.Desc_Partner);
                    }
                }
                return (String.Empty);
            }
        }

        /// <summary>
        /// Bookmark, surveillance and user-info items share one rule: shown to every user type
        /// except guest.
        /// </summary>
        public bool BookmarkMenuVisible
        {
            get
            {
                return UserInfo.Type != UserInfo.UserType.GUEST;
            }
        }


        public bool SurveillanceMenuVisible
        {
            get
            {
                return UserInfo.Type != UserInfo.UserType.GUEST;
            }
        }


        public bool UserInfoMenuVisible
        {
            get
            {
                return UserInfo.Type != UserInfo.UserType.GUEST;
            }
        }

        /// <summary>
        /// Always false, whatever the session state.
        /// </summary>
        public bool LoginPartnerVisible
        {
            get
            {
                return false;
            }

        }

        public MenuViewModel() : base(null)
        {

            // The names raised here are plain strings and must match the property names exactly. A
            // renamed property needs its string changed here too, or its binding stops refreshing.
            UserInfo.Session.OnDataChanged += (s, e) =>
            {
                RaisePropertyChanged("Usuario");
                RaisePropertyChanged("Nombre");
                RaisePropertyChanged("Subtitulo");
                RaisePropertyChanged("BookmarkMenuVisible");
                RaisePropertyChanged("SurveillanceMenuVisible");
                RaisePropertyChanged("UserInfoMenuVisible");
                RaisePropertyChanged("LoginPartnerVisible");
            };
        }
    }
}
