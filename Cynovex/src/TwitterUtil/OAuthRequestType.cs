/*
 * Tells which service an OAuth sign-in targets: Twitter or MapMyFitness.
 */
namespace TwitterUtil
{
    public enum OAuthRequestType
    {
        Twitter,
        MapMyFitness
    }
}
