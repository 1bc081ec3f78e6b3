using System;
using System.Collections;
using System.Text;
using BestHTTP;
using DorteRia.PopupSystem;

namespace DorteRia
{
	/// <summary>
	/// The older client used for the map tool: posts a WebCommand's packed request and completes
	/// the command with the reply.
	/// </summary>
	public class NetworkManagerOLD : SingletonForGameObject<NetworkManagerOLD>
	{
		public string URL
		{
			get { return GameConfig.SERVER_URL; }
		}

		public string MapToolURL
		{
			get { return GameConfig.SERVER_URL + "/maptool"; }
		}

		protected override void DorteRiaAwake()
		{
			base.DorteRiaAwake();
			DontDestroyOnLoad(gameObject);
		}

		public void StartNetwork(WebCommandBase command)
		{
			command.Pack();
			StartCoroutine(ProcessNetwork(command));
		}

		/// <summary>
		/// A request that got no reply stops here with the message; the command is not completed.
		/// </summary>
		private IEnumerator ProcessNetwork(WebCommandBase command_)
		{
			var request = new HTTPRequest(new Uri(command_.URL));
			request.MethodType = HTTPMethods.Post;
			request.SetHeader("Content-Type", "application/json");
			request.RawData = Encoding.UTF8.GetBytes(command_.RequestString ?? string.Empty);
			request.Send();

			yield return request;

			if (request.Response == null || string.IsNullOrEmpty(request.Response.DataAsText))
			{
				StopNetwork(Utility.UseStringBuilder("Network Error : {0}", request.State));
				yield break;
			}

			command_.SetResponseStringData(request.Response.DataAsText);
			command_.Complete();
		}

		public void StopNetwork(string message)
		{
			PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupCommon>(E_Resource.PopupCommon).SetType(message, null);
		}
	}
}
