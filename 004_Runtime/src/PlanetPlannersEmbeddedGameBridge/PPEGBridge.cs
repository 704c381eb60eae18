/*
 * Routes app-launch and install-check requests through a platform bridge picked at startup.
 * PPEGManager is a lazily created singleton, and Initialize must run first to choose the iOS or
 * Android bridge. After that, each public call checks the bridge and forwards to it. The iOS
 * bridge hands strings straight to native functions, while the Android bridge answers false.
 * Shared-data keys are built by appending a fixed postfix to a bundle id.
 */
using System.Runtime.InteropServices;

namespace PlanetPlannersEmbeddedGameBridge
{
    /// <summary>
    /// Each method returns the platform's result flag, and the string argument is passed on
    /// unchanged.
    /// </summary>
    internal abstract class PPEGBridge
    {
        public abstract bool LaunchPlanetPlanners();
        public abstract bool LaunchEmbeddedGame(string data);
        public abstract bool IsAppInstalled(string data);
    }

    /// <summary>
    /// Every operation returns false without doing anything, so on Android launches report failure
    /// and apps report not installed.
    /// </summary>
    internal class AndroidBridge : PPEGBridge
    {
        public override bool LaunchPlanetPlanners()
        {
            return false;
        }

        public override bool LaunchEmbeddedGame(string data)
        {
            return false;
        }

        public override bool IsAppInstalled(string data)
        {
            return false;
        }
    }

    internal class IOSBridge : PPEGBridge
    {
        /// <summary>
        /// The "__Internal" library name binds these to native functions linked into the app
        /// itself, so each entry-point name must match its symbol exactly.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "_LaunchPlanetPlanners")]
        private static extern bool _LaunchPlanetPlanners();

        [DllImport("__Internal", EntryPoint = "_LaunchEmbeddedGame")]
        private static extern bool _LaunchEmbeddedGame(string urlScheme);

        [DllImport("__Internal", EntryPoint = "_CheckURLSchemeStatus")]
        private static extern bool _CheckURLSchemeStatus(string urlScheme);

        public override bool LaunchPlanetPlanners()
        {
            return _LaunchPlanetPlanners();
        }

        public override bool LaunchEmbeddedGame(string data)
        {
            return _LaunchEmbeddedGame(data);
        }

        public override bool IsAppInstalled(string data)
        {
            return _CheckURLSchemeStatus(data);
        }
    }

    public enum PPEGBridgeType
    {
        iOS,
        Android,
        /// <summary>
        /// Initialize has no case for this value, so choosing it leaves the bridge as it was (null
        /// if never set), and later calls throw.
        /// </summary>
        FLASH_EMBEDDED_GAME
    }
    /// <summary>
    /// Singleton class
    /// </summary>
    public class PPEGManager
    {
        private static PPEGManager _instance = null;
        private PPEGManager() { }
        public static PPEGManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PPEGManager();
                }

                return _instance;
            }
        }

        private PPEGBridge _ppegBridge = null;
        private const string _SHARED_DATA_KEY_POSTFIX = "_PPEGSharedData";

        public const string PP_BUNDLE_ID = "com.examplestudio.learning.games.planetplanners";
        /// <summary>
        /// Equals GetEGSharedDataKey(PP_BUNDLE_ID), built at compile time from the same postfix.
        /// </summary>
        public const string PP_SHARED_DATA_KEY = PP_BUNDLE_ID + _SHARED_DATA_KEY_POSTFIX;

        /// <summary>
        /// Must run before any launch or install call, and calling it again replaces the bridge.
        /// </summary>
        public void Initialize(PPEGBridgeType type)
        {
            switch (type)
            {
                case PPEGBridgeType.iOS:
                    _ppegBridge = new IOSBridge();
                    break;
                case PPEGBridgeType.Android:
                    _ppegBridge = new AndroidBridge();
                    break;
            }
        }

        public bool LaunchPlanetPlanners()
        {
            // All three forwarding methods use this guard: with no bridge, the call throws before
            // reaching any platform code.
            if (_ppegBridge == null)
            {
                throw new System.NullReferenceException("The PPEG Bridge is NULL. Please initialize PPEGManager using Initialize().");
            }

            return _ppegBridge.LaunchPlanetPlanners();
        }

        public bool LaunchEmbeddedGame(string data)
        {
            if (_ppegBridge == null)
            {
                throw new System.NullReferenceException("The PPEG Bridge is NULL. Please initialize PPEGManager using Initialize().");
            }

            return _ppegBridge.LaunchEmbeddedGame(data);
        }

        public bool IsAppInstalled(string data)
        {
            if (_ppegBridge == null)
            {
                throw new System.NullReferenceException("The PPEG Bridge is NULL. Please initialize PPEGManager using Initialize().");
            }

            return _ppegBridge.IsAppInstalled(data);
        }

        public string GetEGSharedDataKey(string bundleId)
        {
            // For example, "com.a.b" yields "com.a.b_PPEGSharedData", and a null bundleId yields
            // just the postfix.
            return bundleId + _SHARED_DATA_KEY_POSTFIX;
        }
    }
}
