/*
 * Holds image file names as string constants, so code can name an image by a constant instead of a
 * literal. Every value is lower case and ends in .png, and most values are the constant name
 * lower-cased with the extension added. Because the members are const, each value is copied into
 * every compiled caller. Renaming a file therefore means rebuilding those callers too, not only
 * this class.
 */
namespace CyvoVik.XForms.Statics
{
    /// <summary>
    /// The class only holds constants. Nothing here checks that a named file exists, so a mistyped
    /// value fails only where the image is loaded.
    /// </summary>
    public class ImageNames
    {
        public const string SPLASH_LOGO = "splash_logo.png";
        public const string OBTENER_CURSO = "obtener_curso.png";
        public const string OBTENER_TITULACION = "obtener_titulacion.png";
        public const string SPLASH_ENTIDAD_FORMATIVA = "splash_entidad_formativa.png";
        public const string HOME_COLEGIO = "home_colegio.png";
        public const string HOME_CURSOS = "home_cursos.png";
        public const string HOME_ENTIDADES = "home_entidades.png";
        public const string HOME_HEMEROTECA = "home_hemeroteca.png";
        public const string HOME_NOTIFICACIONES = "home_notificaciones.png";
        public const string HOME_PERFIL = "home_perfil.png";
        public const string HOME_TITULACION = "home_titulacion.png";
        public const string CONFIG_HEADER = "config_header.png";
        public const string PICKER_RIGHT = "picker_right.png";
        public const string EXPERTIA = "expertia.png";
        public const string EXPERTIA_SIN_LOGO = "expertia_sin_logo.png";
        public const string EXPERTIA_UNIVERSIA_PORTAL = "expertia_universia_portal.png";
        public const string CANDADO = "candado.png";
        public const string CHECK = "check.png";
        /// <summary>
        /// The value does not follow the constant name: the file is login_logo_app_formativa.png,
        /// with an extra logo_ segment.
        /// </summary>
        public const string LOGIN_APP_FORMATIVA = "login_logo_app_formativa.png";
        public const string LOGIN_DIV = "login_div.png";
        public const string LOGIN_FACEBOOK = "login_facebook.png";
        /// <summary>
        /// Each social login image comes as a pair, a plain file and a _sel variant. Keep both
        /// names in step when adding a provider.
        /// </summary>
        public const string LOGIN_FACEBOOK_SEL = "login_facebook_sel.png";
        public const string LOGIN_GMAIL = "login_gmail.png";
        public const string LOGIN_GMAIL_SEL = "login_gmail_sel.png";
        public const string LOGIN_LINKEDIN = "login_linkedin.png";
        public const string LOGIN_LINKEDIN_SEL = "login_linkedin_sel.png";
        public const string LOGIN_TWITTER = "login_twitter.png";
        public const string LOGIN_TWITTER_SEL = "login_twitter_sel.png";
        /// <summary>
        /// This is a separate file from CANDADO, not a state of it. Unlike the login pairs, it has
        /// no shared suffix pattern.
        /// </summary>
        public const string CANDADO_VERDE = "candado_verde.png";
        public const string NO_IMAGE = "no_image.png";
        public const string PICKER_RIGHT_SELECTED = "picker_right_selected.png";
        public const string NO_LIKE = "no_like.png";
        public const string SI_LIKE = "si_like.png";
        public const string LOGO_ENTIDAD_CURSO = "logo_entidad_curso.png";
        /// <summary>
        /// The carousel set has one unsuffixed file and only the suffixes 1, 2 and 5. Code that
        /// builds these names from a counter would miss 3 and 4.
        /// </summary>
        public const string CARRUSEL_2019_ES = "carrusel_2019_es.png";
        public const string CARRUSEL_2019_ES_1 = "carrusel_2019_es_1.png";
        public const string CARRUSEL_2019_ES_2 = "carrusel_2019_es_2.png";
        public const string CARRUSEL_2019_ES_5 = "carrusel_2019_es_5.png";
        public const string UNADE = "unade.png";
        public const string GOTO_MAP_ICON = "goto_map_icon.png";
        public const string RELOAD = "reload.png";
        public const string GO_BACKWARDS = "go_backwards.png";
        /// <summary>
        /// The constant is singular, but the file is go_forwards.png. Search by file name, not by
        /// constant name, when tracing this image.
        /// </summary>
        public const string GO_FORWARD = "go_forwards.png";
        public const string HOME = "home.png";
        public const string SECTOR_MAP = "sector_map.png";
        public const string SPEED = "speed.png";
        public const string VOLUMEN = "volumen.png";
        /// <summary>
        /// The disabled variants add _disabled to the base name, as WIFI and DATOS_MOVILES do
        /// below.
        /// </summary>
        public const string VOLUMEN_DISABLED = "volumen_disabled.png";
        public const string WIFI = "wifi.png";
        public const string WIFI_DISABLED = "wifi_disabled.png";
        public const string DATOS_MOVILES = "datos_moviles.png";
        public const string DATOS_MOVILES_DISABLED = "datos_moviles_disabled.png";
        /// <summary>
        /// CHECK_CIRCLE and UNCHECK_CIRCLE form a pair, distinct from the plain CHECK image above.
        /// </summary>
        public const string CHECK_CIRCLE = "check_circle.png";
        public const string UNCHECK_CIRCLE = "uncheck_circle.png";
        public const string HOME_BLUE_COLOR = "home_blue_color.png";
        public const string HOME_YELLOW_COLOR = "home_yellow_color.png";
        public const string HOME_PLATAFORMA = "home_plataforma.png";
    }
}
