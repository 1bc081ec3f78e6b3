namespace DorteRia
{
	/// <summary>
	/// Spec tables whose version the server reports in data_ver; only the jewel shop ("shop") is known.
	/// </summary>
	public enum E_SpecType
	{
		NONE = 0,
		JEWEL_SHOP,
	}
}
