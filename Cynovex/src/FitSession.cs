namespace Cynovex
{
    /// <summary>
    /// One FIT session message: the totals of a whole workout, or of one leg or transition of a
    /// multisport workout. Same units as FitLap.
    /// </summary>
    public class FitSession : FitLap
    {
        public const byte SportRunning = 1;
        public const byte SportCycling = 2;
        public const byte SportTransition = 3;
        public const byte SportSwimming = 5;
        public const byte SportMultisport = 18;
    }
}
