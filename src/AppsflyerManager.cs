/*
 * Wraps the AppsFlyer SDK. Start checks the dev key and app id, registers them, initialises the
 * SDK with a callback object, then hooks OnConversionComplete to the SDK callback. Conversion JSON
 * is parsed lazily into AppsFlyerConversionData the first time the acquisition type is asked for.
 * Live data is preferred and saved under "acd", so a later launch can fall back to it. The first
 * conversion callback releases a one-shot loader callback, and for new members it joins the
 * hasReady handshake with AppEventManager.SendLaunchAppevent.
 */
namespace DorteRia
{
    /// <summary>
    /// Field names match the JSON keys that JsonUtility fills by name; only af_status is read here.
    /// </summary>
    public class AppsFlyerConversionData
    {
        public string af_message = string.Empty;
        public string af_status = string.Empty;
        public string is_first_launch = string.Empty;
    }

    public class AppsflyerManager : SingletonForGameObject<AppsflyerManager>
    {
        string appsflyerDevKey = "YOUR_APPSFLYER_DEV_KEY";

        string androidAppIDInAppsflyer = AppBuilderInfo.bundleIdentifierList[0];
        string iosAppIDInAppsflyer;

        public AppsFlyerConversionData conversionData = null;

        /// <summary>
        /// Shared with AppEventManager.SendLaunchAppevent: whichever side runs first sets it, and
        /// the second sends the organic segmentation event.
        /// </summary>
        public bool hasReady = false;

        public bool hasConversionCallback = false;

        /// <summary>
        /// When true, GetUserAquisitionTypeForServerPacket returns an empty string whatever the
        /// conversion data says.
        /// </summary>
        public bool hasTimeout = false;

        /// <summary>
        /// One-shot: invoked and cleared on the first conversion callback only.
        /// </summary>
        public System.Action OnConversionDataCompleteForLoader = null;

        void OnConversionComplete()
        {
            // hasConversionCallback makes the loader callback fire at most once, even if the SDK
            // reports conversion again.
            if (hasConversionCallback == false)
            {
                hasConversionCallback = true;
                if (OnConversionDataCompleteForLoader != null)
                {
                    OnConversionDataCompleteForLoader();
                    OnConversionDataCompleteForLoader = null;
                }
            }

            // The segmentation handshake applies to new members only.
            if (GameConfig.IS_NEWMEMBER == false)
                return;

            if (hasReady == true)
            {
                AppEventManager.Instance.OrganicSegmentationAppEvent();
            }
            else
            {
                hasReady = true;
            }
        }

        /// <summary>
        /// Throws before touching the SDK if the key or app id is empty; the static callback is
        /// assigned after init.
        /// </summary>
        void Start()
        {
            if (appsflyerDevKey == string.Empty)
            {
                throw new System.Exception("AppsflyerController: You must provide Appsflyer dev key!");
            }
            else
            {
                AppsFlyer.setAppsFlyerKey(appsflyerDevKey);
            }

            if (androidAppIDInAppsflyer == string.Empty)
            {
                throw new System.Exception("AppsflyerController: You must provide app identifier!");
            }
            else
            {
                AppsFlyer.setAppID(androidAppIDInAppsflyer);
            }

            AppsFlyer.init(appsflyerDevKey, "AppsFlyerTrackerCallbacks");
            AppsFlyerTrackerCallbacks.OnConversionComplete = OnConversionComplete;
        }

        /// <summary>
        /// Without live data it falls back to the saved copy, and it returns false when neither
        /// exists, leaving conversionData null.
        /// </summary>
        bool SetConversionData()
        {
            string dataString;

            if (AppsFlyerTrackerCallbacks.conversionJSONData == null)
            {
                if (PlayerPrefsManager.HasKey("acd"))
                {
                    dataString = PlayerPrefsManager.GetString("acd");
                }
                else
                {
                    return false;
                }
            }
            else
            {
                dataString = AppsFlyerTrackerCallbacks.conversionJSONData;
                PlayerPrefsManager.SetString("acd", dataString);
            }

            conversionData = UnityEngine.JsonUtility.FromJson<AppsFlyerConversionData>(dataString);

            return true;
        }

        /// <summary>
        /// Parses once: after conversionData is set, later calls reuse it and never look at newer
        /// SDK data.
        /// </summary>
        E_USER_ACQUISITION_TYPE GetUserAquisitionType()
        {
            if(conversionData == null)
            {
                bool setConversionDataResult = SetConversionData();
                if (setConversionDataResult == false)
                    return E_USER_ACQUISITION_TYPE.NOT_DETERMINED;
            }

            // Only an exact, case-sensitive "Organic" counts as organic; any other status, empty
            // included, is non-organic.
            if(conversionData.af_status == "Organic")
                return E_USER_ACQUISITION_TYPE.ORGANIC;

            return E_USER_ACQUISITION_TYPE.NON_ORGANIC;
        }

        public string GetUserAquisitionTypeString()
        {
            switch (GetUserAquisitionType())
            {
                case E_USER_ACQUISITION_TYPE.ORGANIC:
                    return "Organic";
                case E_USER_ACQUISITION_TYPE.NON_ORGANIC:
                    return "Non-organic";
                default:
                    return "N/A";
            }
        }

        /// <summary>
        /// Lower-case labels for the server; a timeout and undetermined data both become an empty
        /// string.
        /// </summary>
        public string GetUserAquisitionTypeForServerPacket()
        {
            if (hasTimeout == true)
                return string.Empty;

            switch (GetUserAquisitionType())
            {
                case E_USER_ACQUISITION_TYPE.ORGANIC:
                    return "organic";
                case E_USER_ACQUISITION_TYPE.NON_ORGANIC:
                    return "non-organic";
                default:
                    return string.Empty;
            }
        }
    }
}
