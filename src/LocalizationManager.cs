using UnityEngine;

namespace DorteRia
{
	public class LocalizationManager : Singleton<LocalizationManager>
	{
		/// <summary>
		/// The device language when it is Korean, otherwise English.
		/// </summary>
		public SystemLanguage GetCurrentLanguage()
		{
			return Application.systemLanguage == SystemLanguage.Korean ? SystemLanguage.Korean : SystemLanguage.English;
		}
	}
}
