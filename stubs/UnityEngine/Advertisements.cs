// Stand-in for the Unity Ads package, which can't be had here: no ads are served; it only records
// that the game initialised it.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        public static bool testMode { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Advertisement.testMode = testMode;
        }
    }
}
