/*
 * Names the build variants the code can tell apart; Dev is the zero default.
 */
namespace Core
{
    public enum BuildType
    {
        Dev,
        Store,
        Release,
        PreStore,
        AB_TEST
    }
}
