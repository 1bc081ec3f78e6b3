using System.IO;
using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// The game's data bundles. The json data ships as files in StreamingAssets/jsondata.
	/// </summary>
	public class AssetBundleManager : SingletonForGameObject<AssetBundleManager>
	{
		public AssetBundleLoader assetBundleLoaderJsonData = new AssetBundleLoader("jsondata");
	}

	/// <summary>
	/// Reads assets of one bundle folder under Application.streamingAssetsPath.
	/// </summary>
	public class AssetBundleLoader
	{
		private string _bundleName;

		public AssetBundleLoader(string bundleName_)
		{
			_bundleName = bundleName_;
		}

		/// <summary>
		/// A TextAsset of &lt;bundle&gt;/&lt;assetName&gt;.json, or null when the file is missing.
		/// </summary>
		public T GetAssetFromAssetBundle<T>(string assetName) where T : Object
		{
			string path = Path.Combine(Application.streamingAssetsPath, _bundleName, assetName + ".json");
			if (File.Exists(path) == false)
			{
				return null;
			}
			return new TextAsset(File.ReadAllText(path)) as T;
		}
	}
}
