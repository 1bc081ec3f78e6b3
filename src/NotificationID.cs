namespace DorteRia
{
	/// <summary>
	/// Local notification ids: 3 is the full-lives notice, 4 to 10 the visit reminders 24 to 168
	/// hours after the last session.
	/// </summary>
	public enum NotificationID
	{
		FullLife = 3,
		Daily24 = 4,
		Daily48 = 5,
		Daily72 = 6,
		Daily96 = 7,
		Daily120 = 8,
		Daily144 = 9,
		Daily168 = 10,
	}
}
