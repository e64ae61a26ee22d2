/*
 * Enum of eighteen states with explicit values 0 to 17; the DefaultValue attribute names NULL.
 */
namespace CyvoVik.XForms.Data.Interfaces.Common.Model
{
    using System.ComponentModel;

    /// <summary>
    /// Enum containing the states to recover location on app reactivation
    /// </summary>
    [DefaultValue(NULL)]
    public enum Lint
    {
        /// <summary>
        /// NULL is 0, the value an unassigned Lint field holds.
        /// </summary>
        NULL = 0,
        NONE = 1,
        TO_LOGIN = 2,
        TO_CLI = 3,
        TO_INF_EMP = 4,
        TO_INF_ADM = 5,
        TO_BDD_MKT = 6,
        TO_CONTINUE = 7,
        TO_TPV = 8,
        TO_TPV_DOMI = 9,
        TO_FICHA_EMP = 10,
        TO_FICHA_ADM = 11,
        TO_MAP_ADDR = 12,
        INFORME_ESENCIAL = 13,
        INFORME_ESENCIAL_ADMIN = 14,
        OtherCountries = 15,
        FranceBasic = 16,
        NuevoUsuario = 17
    }
}
