namespace CyvoVik.XForms.Data.Interfaces.GenericValueStructure
{
    /// <summary>
    /// Enum containing specific values container for financial data, for the controls
    /// </summary>
    public enum FinancialEnum
    {
        /// <summary>
        /// Any financial data
        /// </summary>
        NONE = 0,
        /// <summary>
        /// Financial data representing active and passive graph
        /// </summary>
        ACTIVO_PASIVO = 1,
        /// <summary>
        /// Financial data representing outgoings and profits graph
        /// </summary>
        VENTAS_RESULTADOS = 2,
        /// <summary>
        /// Financial data representing ratios or valoration
        /// </summary>
        RATIOS = 3
    }
}
