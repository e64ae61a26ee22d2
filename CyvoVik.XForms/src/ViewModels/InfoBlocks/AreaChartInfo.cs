/*
 * Holds the data for an area chart block: parsed points, the raw value points, the chart type and
 * one settings object per axis. ChartTitle is another name for the inherited Name.
 */
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;
using CyvoVik.XForms.Utils;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    public class AreaChartInfo : InfoBlock
    {
        public IList<Point> Points { get; set; }

        public IList<ChartValuePoint> Valores { get; set; }

        public ChartType Type { get; set; }

        public AxisConfig XAxisConfig { get; set; }

        public AxisConfig YAxisConfig { get; set; }

        public string ChartTitle 
        {
            get 
            {
                return Name;
            }
            set
            {
                Name = value;
            }
        }

        public AreaChartInfo()
        {
            // Both axis configs and both lists are created here, because the builder sets axis
            // titles through nested initializers that need an existing object.
            YAxisConfig = new AxisConfig();
            XAxisConfig = new AxisConfig();
            Points = new List<Point>();
            Valores = new List<ChartValuePoint>();
        }
    }

    public class AxisConfig
    {
        public bool IsDate { get; set; }

        public string Title { get; set; }
    }
}
