using MvvmCross.Platform;

namespace Cynovex.Localize
{
    /// <summary>
    /// Reaches the registered ILocalize of the platform.
    /// </summary>
    public class LocalizeManager
    {
        private static readonly LocalizeManager instance = new LocalizeManager();

        public static LocalizeManager Instance
        {
            get { return instance; }
        }

        public ILocalize Localize
        {
            get { return Mvx.Resolve<ILocalize>(); }
        }
    }
}
