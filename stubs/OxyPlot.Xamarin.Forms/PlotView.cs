// Stand-in for OxyPlot.Xamarin.Forms' PlotView (package not served here; OxyPlot.Core is the
// real package): a Xamarin.Forms view holding a real PlotModel and the controller that maps
// touches to plot actions. No renderer draws the model here.
using Xamarin.Forms;

namespace OxyPlot.Xamarin.Forms
{
    public class PlotView : View
    {
        public static readonly BindableProperty ModelProperty =
            BindableProperty.Create(nameof(Model), typeof(PlotModel), typeof(PlotView), null);

        public static readonly BindableProperty ControllerProperty =
            BindableProperty.Create(nameof(Controller), typeof(IPlotController), typeof(PlotView), null);

        public PlotModel Model
        {
            get { return (PlotModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public IPlotController Controller
        {
            get { return (IPlotController)GetValue(ControllerProperty); }
            set { SetValue(ControllerProperty, value); }
        }
    }
}
