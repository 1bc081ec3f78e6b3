using System.IO;
using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Keeps a packet on disk until the server took it: one file per packet name,
	/// persistentDataPath/LocalPacket/{packetName}.json (NetworkManager reads the name back from it).
	/// </summary>
	public class LocalPacketManager : Singleton<LocalPacketManager>
	{
		public string Write<T>(T data, string packetName)
		{
			string directory = Path.Combine(Application.persistentDataPath, "LocalPacket");
			Directory.CreateDirectory(directory);
			string path = Path.Combine(directory, packetName + ".json");
			File.WriteAllText(path, JsonUtility.ToJson(data));
			return path;
		}

		public void Delete(string path)
		{
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}
	}
}
