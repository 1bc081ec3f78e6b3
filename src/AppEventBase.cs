using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Base of every app event: subclasses fill _params and send them to Facebook and to the log.
	/// </summary>
	public class AppEventBase
	{
		protected Dictionary<string, object> _params = new Dictionary<string, object>();

		/// <summary>
		/// The event used to be posted to the team chat as well; that service is not rebuilt, so the
		/// event is written as one log line instead.
		/// </summary>
		public static void SendAppEventToJandi(string eventName, float valueToSum, Dictionary<string, object> parameters)
		{
			StringBuilder sb = new StringBuilder();
			if (parameters != null)
			{
				foreach (KeyValuePair<string, object> x in parameters)
				{
					sb.Append(' ').Append(x.Key).Append('=').Append(x.Value);
				}
			}

			Debug.Log(Utility.UseStringBuilder("[AppEvent] {0} {1}{2}", eventName, valueToSum, sb.ToString()));
		}
	}
}
