namespace DorteRia
{
	/// <summary>
	/// How the install was acquired, as the attribution data says; NOT_DETERMINED until it arrives.
	/// </summary>
	public enum E_USER_ACQUISITION_TYPE
	{
		NOT_DETERMINED,
		ORGANIC,
		NON_ORGANIC,
	}
}
