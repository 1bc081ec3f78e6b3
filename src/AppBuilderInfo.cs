namespace DorteRia
{
	public static class AppBuilderInfo
	{
		/// <summary>
		/// Store ids of the app: 0 the Android package (also used for the store links), 1 the iOS bundle.
		/// </summary>
		public static string[] bundleIdentifierList = { "com.example.dorteria", "com.example.dorteria.ios" };
	}
}
