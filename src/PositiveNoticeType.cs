namespace DorteRia
{
	/// <summary>
	/// Layouts of PopupNoticePositive.
	/// </summary>
	public enum PositiveNoticeType
	{
		FACEBOOK_CONNECT,
		FORCE_UPDATE,
		NORMAL_UPDATE
	}
}
