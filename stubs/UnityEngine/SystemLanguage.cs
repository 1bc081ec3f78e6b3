// Stand-in for UnityEngine.SystemLanguage (the device language enum): the languages the scripts name.
namespace UnityEngine
{
	public enum SystemLanguage { English, Korean }
}
