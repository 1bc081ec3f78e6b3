// Stand-in for the AppsFlyer attribution plug-in (legacy static API, global namespace), plain: no network; after
// init the conversion result, marking the install organic, reaches AppsFlyerTrackerCallbacks a second later
// (through a coroutine on a "[AppsFlyer]" object, as the native SDK would message the callback object).
using System;
using System.Collections;
using UnityEngine;

public class AppsFlyer : MonoBehaviour
{
	static string _devKey;
	static string _appID;
	static bool _launched;

	public static void setAppsFlyerKey(string key)
	{
		_devKey = key;
	}

	public static void setAppID(string appID)
	{
		_appID = appID;
	}

	/// <summary>
	/// Starts tracking for the app set by setAppID (nothing without a dev key); is_first_launch is "true" only for the
	/// first init of the process.
	/// </summary>
	public static void init(string devKey, string callbackObject)
	{
		if (string.IsNullOrEmpty(devKey) == false)
			_devKey = devKey;
		if (string.IsNullOrEmpty(_devKey))
		{
			Console.WriteLine("AppsFlyer init: no dev key");
			return;
		}
		string json = string.Format("{{\"af_status\":\"Organic\",\"af_message\":\"organic install\",\"is_first_launch\":\"{0}\"}}", _launched ? "false" : "true");
		_launched = true;
		Console.WriteLine("AppsFlyer init " + _appID);
		GameObject go = new GameObject("[AppsFlyer]");
		DontDestroyOnLoad(go);
		go.AddComponent<AppsFlyerTrackerCallbacks>().StartCoroutine(DeliverConversion(go, json));
	}

	static IEnumerator DeliverConversion(GameObject go, string json)
	{
		yield return new WaitForSeconds(1f);
		AppsFlyerTrackerCallbacks.conversionJSONData = json;
		if (AppsFlyerTrackerCallbacks.OnConversionComplete != null)
			AppsFlyerTrackerCallbacks.OnConversionComplete();
		Destroy(go);
	}
}

/// <summary>The callback object the SDK reports to; the game reads the statics.</summary>
public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
	/// <summary>Called once the conversion result has arrived.</summary>
	public static Action OnConversionComplete;
	/// <summary>The last conversion result (JSON: af_status, af_message, is_first_launch); null until one arrived.</summary>
	public static string conversionJSONData;
}
