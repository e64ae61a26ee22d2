/*
 * Forwards analytics calls to a platform-specific native service that the constructor resolves
 * through the Xamarin DependencyService. Each public method ends in a Task.Run call, so the native
 * work runs on the thread pool while callers await it. Screen tracking turns enum members into
 * fixed path strings, with Web passing a caller-supplied URL instead. API call and API error
 * events send small Newtonsoft-serialized JSON labels that include the session's user type. Screen
 * events attach the user type as a number when it parses.
 */
using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Data.Interfaces.Analytics;
using static CyvoVik.XForms.Data.Services;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CyvoVik.XForms.Data.Analytics
{
    public class GoogleAnalyticsService : IGoogleAnalyticsService
    {
        /// <summary>
        /// Set once in the constructor and dereferenced without a null check, so a native
        /// implementation must be registered before this service is built.
        /// </summary>
        IGoogleAnalyticsNativeService mAnalyticsService;

        public GoogleAnalyticsService()
        {
            mAnalyticsService = DependencyService.Get<IGoogleAnalyticsNativeService>();
        }

        public async Task StartSession()
        {
            await Task.Run(() =>
            {
                mAnalyticsService.TrackSessionStart();
            });
        }

        public async Task SetUserId(string userId)
        {
            // Null is turned into an empty string, so the native SetUserId is never handed null.
            string userIdOrEmpty = string.IsNullOrEmpty(userId) ? "" : userId;

            await Task.Run(() => { mAnalyticsService.SetUserId(userIdOrEmpty); });
        }

        public async Task TrackScreen(EAnalyticsScreenTrack screen)
        {
            // With Web this passes a null url straight to TrackScreenView.
            await TrackScreen(screen, null);
        }

        public async Task TrackScreen(string url)
        {
            // Any string-based screen goes through the Web case, which forwards the URL unchanged.
            await TrackScreen(EAnalyticsScreenTrack.Web, url);
        }

        /// <summary>
        /// Only Web uses url. Every other listed member maps to a fixed path and ignores
        /// url. Members not listed fall back to their enum name, for example "AdministratorCard" would be
        /// sent if its case were removed.
        /// </summary>
        private async Task TrackScreen(EAnalyticsScreenTrack screen, string url)
        {
            await Task.Run(() =>
            {
                //PArsea el Enum a vista analítica
                switch (screen)
                {
                    case EAnalyticsScreenTrack.Web:
                        mAnalyticsService.TrackScreenView(url); break;
                    case EAnalyticsScreenTrack.AdministratorCard:
                        mAnalyticsService.TrackScreenView("administrador/ficha"); break;
                    case EAnalyticsScreenTrack.AdministratorReport:
                        mAnalyticsService.TrackScreenView("administrador/informe"); break;
                    case EAnalyticsScreenTrack.AdministratorReportPurchase:
                        mAnalyticsService.TrackScreenView("administrador/informe/compra"); break;
                    case EAnalyticsScreenTrack.AdministratorSearch:
                        mAnalyticsService.TrackScreenView("administrador/busqueda"); break;
                    case EAnalyticsScreenTrack.ChangePassword:
                        mAnalyticsService.TrackScreenView("usuario/cambioClave"); break;
                    case EAnalyticsScreenTrack.CompanyCard:
                        mAnalyticsService.TrackScreenView("empresa/ficha"); break;
                    case EAnalyticsScreenTrack.CompanyReport:
                        mAnalyticsService.TrackScreenView("empresa/informe"); break;
                    case EAnalyticsScreenTrack.CompanyReportPurchase:
                        mAnalyticsService.TrackScreenView("empresa/informe/compra"); break;
                    case EAnalyticsScreenTrack.CompanySearch:
                        mAnalyticsService.TrackScreenView("empresa/busqueda"); break;
                    case EAnalyticsScreenTrack.Login:
                        mAnalyticsService.TrackScreenView("usuario/login"); break;
                    case EAnalyticsScreenTrack.UserData:
                        mAnalyticsService.TrackScreenView("usuario/datos"); break;
                    case EAnalyticsScreenTrack.About:
                        mAnalyticsService.TrackScreenView("acercade"); break;
                    case EAnalyticsScreenTrack.BillingInfo:
                        mAnalyticsService.TrackScreenView("usuario/informacionFacturacion"); break;
                    case EAnalyticsScreenTrack.Bookmark:
                        mAnalyticsService.TrackScreenView("usuario/favoritos"); break;
                    // LookingForTwins and Twins both report "empresa/gemelas", so the two screens
                    // cannot be told apart in the collected data.
                    case EAnalyticsScreenTrack.LookingForTwins:
                        mAnalyticsService.TrackScreenView("empresa/gemelas"); break;
                    case EAnalyticsScreenTrack.Register:
                        mAnalyticsService.TrackScreenView("usuario/registro"); break;
                    case EAnalyticsScreenTrack.ResetPassword:
                        mAnalyticsService.TrackScreenView("usuario/restablecerContraseña"); break;
                    case EAnalyticsScreenTrack.Surveillance:
                        mAnalyticsService.TrackScreenView("usuario/vigilancia"); break;
                    case EAnalyticsScreenTrack.LocationList:
                        mAnalyticsService.TrackScreenView("empresa/listaSegmentador"); break;
                    case EAnalyticsScreenTrack.LocationMap:
                        mAnalyticsService.TrackScreenView("empresa/mapaSegmentador"); break;
                    case EAnalyticsScreenTrack.LocationSearch:
                        mAnalyticsService.TrackScreenView("empresa/segmentador"); break;
                    case EAnalyticsScreenTrack.Welcome:
                        mAnalyticsService.TrackScreenView("usuario/welcome"); break;
                    case EAnalyticsScreenTrack.MicroBD:
                        mAnalyticsService.TrackScreenView("usuario/microbd"); break;
                    case EAnalyticsScreenTrack.MicroBDPurchase:
                        mAnalyticsService.TrackScreenView("usuario/microbd/compra"); break;
                    case EAnalyticsScreenTrack.Twins:
                        mAnalyticsService.TrackScreenView("empresa/gemelas"); break;
                    default:
                        mAnalyticsService.TrackScreenView(screen.ToString()); break;
                }
            });
        }

        static string API_CALL = "API_CALL";
        public async Task RaiseApiCallEvent(string url) 
        {
            await Task.Run(() =>
            {
                // The label is JSON such as {"Url":"...","UserType":"2"}, built when the event
                // runs, so it reflects the session at that moment.
                mAnalyticsService.TrackEvent(API_CALL, ApiCallJson.Create(url), null);
            });
        }

        static string API_ERROR = "API_ERROR";
        public async Task RaiseApiCallErrorEvent(string url, Exception exception) 
        {
            await Task.Run(() =>
            {
                // Only HttpException produces an event; any other exception type completes the
                // task without tracking anything.
                if (exception is HttpException)
                {
                    mAnalyticsService.TrackEvent(API_ERROR,  ApiCallHttpErrorJson.Create(url, (HttpException)exception), null);
                }
            });
        }
        public async Task RaiseScreenEvent(AnalyticsScreenEvent evt)
        {
            await Task.Run(() =>
            {
                if (evt != null)
                {
                    string tipoUsuario = SessionService.SessionData?.TIPO_USUARIO;

                    long userType = -1;
                    // TryParse yields false for null or non-numeric text. For example, "2" sends
                    // the four-argument overload with 2, while a missing session or "abc" falls
                    // back to the three-argument overload with no value.
                    if(Int64.TryParse(tipoUsuario, out userType))
                    {
                        mAnalyticsService.TrackEvent(evt.Category, evt.Action, evt.Label, userType);
                    }
                    else
                    {
                        mAnalyticsService.TrackEvent(evt.Category, evt.Action, evt.Label);
                    }

                }
            });
        }

        public async Task EndSession()
        {
            await Task.Run(() =>
            {
                mAnalyticsService.TrackSessionEnd();
            });
        }

        #region JSON POCOs
        /// <summary>
        /// The private constructor allows instances only through Create, which serializes them
        /// straight away, so these objects exist only as JSON strings.
        /// </summary>
        class ApiCallHttpErrorJson
        {
            ApiCallHttpErrorJson(string url, HttpException exception)
            {
                Url = url;
                HttpCode = exception.HttpCode;
                Code = exception.Code;
                Message = exception.Message;
                // The user type is read from the session at construction, and is null when there
                // is no session data.
                UserType = SessionService.SessionData?.TIPO_USUARIO;
            }

            public string Url { get; private set; }
            /// <summary>
            /// With default Newtonsoft settings this enum serializes as its number, so NotFound
            /// appears as 404.
            /// </summary>
            public HttpStatusCode HttpCode { get; private set; }
            public int? Code { get; private set; }
            public string Message { get; private set; }
            public string UserType { get; private set; }

            public static string Create(string url, HttpException exception)
            {
                return JsonConvert.SerializeObject(new ApiCallHttpErrorJson(url, exception));
            }
        }

        /// <summary>
        /// Carries only the URL and the user type; the error variant above adds the HTTP status,
        /// the error code and the message.
        /// </summary>
        class ApiCallJson
        {
            ApiCallJson(string url)
            {
                Url = url;
                UserType = SessionService.SessionData?.TIPO_USUARIO;
            }

            public string Url { get; private set; }
            public string UserType { get; private set; }

            public static string Create(string url)
            {
                return JsonConvert.SerializeObject(new ApiCallJson(url));
            }
        }
        #endregion
    }
}
