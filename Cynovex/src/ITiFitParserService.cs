using System.Collections.Generic;

namespace Cynovex
{
    /// <summary>
    /// Reads the FIT activity files the watch writes into the workout model the screens and the
    /// workout sync use.
    /// </summary>
    public interface ITiFitParserService
    {
        FitActivity Parse(byte[] fitBytes);

        void FillSummary(FitActivity activity);

        string GetRouteJson(IEnumerable<FitRecord> records);
    }
}
