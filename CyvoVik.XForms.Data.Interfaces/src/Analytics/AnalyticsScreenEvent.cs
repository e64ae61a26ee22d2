/*
 * Holds the category, action and label strings of one analytics event; the constructor is private,
 * so instances come only from the static properties below, and instances are what
 * IGoogleAnalyticsService.RaiseScreenEvent takes. Every getter builds a new object on each read,
 * so two reads of the same property return distinct references carrying equal strings. To add an
 * event, add another property that calls the constructor with its three strings.
 */
namespace CyvoVik.XForms.Data.Interfaces.Analytics
{
    /// <summary>
    /// Represents an event to monitor using Google Analytics
    /// </summary>
    public class AnalyticsScreenEvent
    {
        #region Ctor.

        /// <summary>
        /// Initializes a new instance of AnalyticsScreenEvent 
        /// </summary>
        /// <param name="category">The category to track</param>
        /// <param name="action">The action to track</param>
        /// <param name="label">The label to track</param>
        private AnalyticsScreenEvent(string category, string action, string label)
        {
            // The three values are assigned only here; private setters keep each instance
            // unchanged after construction.
            Category = category;
            Action = action;
            Label = label;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The category to track
        /// </summary>
        public string Category { get; private set; }

        /// <summary>
        /// The action to track
        /// </summary>
        public string Action { get; private set; }

        /// <summary>
        /// The label to track
        /// </summary>
        public string Label { get; private set; }

        #endregion

        #region Predefined values

        public static AnalyticsScreenEvent BrowserDeleteHistoryEntryEvent
        {
            get { return new AnalyticsScreenEvent("buscador", "arrastrar", "eliminar búsqueda"); }
        }

        /// <summary>
        /// This and ReportEbeEvent share category "informes" and action "consultar" and differ only
        /// by label.
        /// </summary>
        public static AnalyticsScreenEvent ReportRaiEvent
        {
            get { return new AnalyticsScreenEvent("informes", "consultar", "consultar rai"); }
        }

        public static AnalyticsScreenEvent ReportEbeEvent
        {
            get { return new AnalyticsScreenEvent("informes", "consultar", "consultar ebe"); }
        }

        /// <summary>
        /// Same action and label as CardViewOptionsEvent; only the category ("informes" against
        /// "ficha") tells the two apart.
        /// </summary>
        public static AnalyticsScreenEvent ReportViewOptionsEvent
        {
            get { return new AnalyticsScreenEvent("informes", "opciones", "abrir opciones"); }
        }

        public static AnalyticsScreenEvent CardViewOptionsEvent
        {
            get { return new AnalyticsScreenEvent("ficha", "opciones", "abrir opciones"); }
        }

        /// <summary>
        /// The three filter events share category "buscador" and action "filtrar"; their labels are
        /// the only difference.
        /// </summary>
        public static AnalyticsScreenEvent BrowserCompanyFilterEvent
        {
            get { return new AnalyticsScreenEvent("buscador", "filtrar", "filtro empresas"); }
        }

        public static AnalyticsScreenEvent BrowserSelfEmployedFilterEvent
        {
            get { return new AnalyticsScreenEvent("buscador", "filtrar", "filtro autonomos"); }
        }

        public static AnalyticsScreenEvent BrowserProvinceFilterEvent
        {
            get { return new AnalyticsScreenEvent("buscador", "filtrar", "filtro provincias"); }
        }

        /// <summary>
        /// This and BookmarkRemoveEntryEvent share action "lista" and are told apart by category
        /// and label.
        /// </summary>
        public static AnalyticsScreenEvent SurveillanceRemoveEntryEvent
        {
            get { return new AnalyticsScreenEvent("vigilancia", "lista", "eliminar vigilancia"); }
        }

        public static AnalyticsScreenEvent BookmarkRemoveEntryEvent
        {
            get { return new AnalyticsScreenEvent("favoritos", "lista", "eliminar favorito"); }
        }

        public static AnalyticsScreenEvent MenuViewEvent
        {
            get { return new AnalyticsScreenEvent("menu", "pulsar", "abrir menu lateral"); }
        }

        #endregion
    }
}
