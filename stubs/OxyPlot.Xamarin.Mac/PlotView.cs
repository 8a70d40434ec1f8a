// Stand-in for OxyPlot.Xamarin.Mac: the PlotView that hosts a (served OxyPlot.Core) PlotModel.
// Nothing is drawn; InvalidatePlot updates the model's axes and series as a redraw would.
using AppKit;
using OxyPlot;

namespace OxyPlot.Xamarin.Mac
{
    public class PlotView : NSView
    {
        public PlotModel Model { get; set; }

        public void InvalidatePlot(bool updateData = true)
        {
            ((IPlotModel)Model)?.Update(updateData);
        }
    }
}
