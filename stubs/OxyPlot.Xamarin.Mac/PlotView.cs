// Stand-in for OxyPlot.Xamarin.Mac: the PlotView that hosts a PlotModel of the NuGet package OxyPlot.Core 2.2.0.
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
