/*
 * An IconInfo with an added subtitle and a DatoGrafico value in dato_grafico.
 */
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;

namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    public class IconFinancialSubtitleInfo : IconInfo
    {
        public string Subtitle { get; set; }

        public DatoGrafico dato_grafico { get; set; }
    }
}
