// Stand-in for the Facebook SDK for Unity (sign-in and app events), plain: Init makes the SDK ready; a login signs in
// as the user id in the environment variable FB_USER_ID (unset: the login answers cancelled); LogAppEvent prints the
// event, its value and parameters on one line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		/// <summary>Null unless the login succeeded.</summary>
		AccessToken AccessToken { get; }
	}

	public class AccessToken
	{
		internal AccessToken(string userId)
		{
			UserId = userId;
		}

		/// <summary>The logged-in user's token; null when logged out.</summary>
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; private set; }
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		/// <summary>Makes the SDK ready and calls back at once.</summary>
		public static void Init(Action onInitComplete = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		/// <summary>Logs in as FB_USER_ID and calls back at once; without it the result is cancelled.</summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			string userId = Environment.GetEnvironmentVariable("FB_USER_ID");
			LoginResult result = new LoginResult();
			if (string.IsNullOrEmpty(userId))
				result.Cancelled = true;
			else
				AccessToken.CurrentAccessToken = result.AccessToken = new AccessToken(userId);
			Console.WriteLine("FB login " + (result.Cancelled ? "cancelled" : "as " + userId));
			if (callback != null)
				callback(result);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>Prints "FB app event NAME value=V {key=value, ...}".</summary>
		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			StringBuilder line = new StringBuilder("FB app event ").Append(logEvent);
			if (valueToSum.HasValue)
				line.Append(" value=").Append(valueToSum.Value.ToString(CultureInfo.InvariantCulture));
			if (parameters != null)
			{
				line.Append(" {");
				string separator = string.Empty;
				foreach (KeyValuePair<string, object> parameter in parameters)
				{
					line.Append(separator).Append(parameter.Key).Append('=').Append(Convert.ToString(parameter.Value, CultureInfo.InvariantCulture));
					separator = ", ";
				}
				line.Append('}');
			}
			Console.WriteLine(line.ToString());
		}

		class LoginResult : ILoginResult
		{
			public bool Cancelled { get; set; }
			public AccessToken AccessToken { get; set; }
		}
	}
}
