namespace DorteRia
{
	/// <summary>
	/// Scene object that runs the coroutines of plain classes (NetworkManager's requests).
	/// </summary>
	public class DorteRiaDK : SingletonForGameObject<DorteRiaDK>
	{
	}
}
