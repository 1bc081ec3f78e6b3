namespace DorteRia
{
	/// <summary>
	/// Keys of the prefabs set in PrefabStorage's inspector list; no key is named by the code.
	/// </summary>
	public enum PrefabStorageType
	{
	}
}
