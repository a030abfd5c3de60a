// Stand-in for UnityEngine.Screen, Application and SystemInfo (Unity engine): a portrait phone
// screen that turns with the orientation; OpenURL logs the address.
namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        internal const int ShortSide = 750;
        internal const int LongSide = 1334;
        private static ScreenOrientation _orientation = ScreenOrientation.Portrait;

        public static float dpi
        {
            get { return 326f; }
        }

        public static ScreenOrientation orientation
        {
            get { return _orientation; }
            set { _orientation = value; }
        }

        private static bool IsLandscape
        {
            get { return _orientation == ScreenOrientation.LandscapeLeft || _orientation == ScreenOrientation.LandscapeRight; }
        }

        public static int width
        {
            get { return IsLandscape ? LongSide : ShortSide; }
        }

        public static int height
        {
            get { return IsLandscape ? ShortSide : LongSide; }
        }

        internal static void Reset()
        {
            _orientation = ScreenOrientation.Portrait;
        }
    }

    public static class Application
    {
        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>
        /// Always "1.0" here; Unity returns the version set in the project's Player settings.
        /// </summary>
        public static string version
        {
            get { return "1.0"; }
        }

        public static string dataPath
        {
            get { return System.AppContext.BaseDirectory; }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("[Application] OpenURL " + url);
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always true here; Unity reports whether the device has a gyroscope.
        /// </summary>
        public static bool supportsGyroscope
        {
            get { return true; }
        }

        public static string deviceName
        {
            get { return "Player"; }
        }
    }
}
