// Stand-in for the Internet Reachability Verifier plug-in (global namespace), working replacement: checks by HTTP GET
// of customMethodURL when it starts and every 5 s of engine time; any HTTP answer means NetVerified, no connection
// (or no URL) Offline. The check runs in the background; its result is applied on the main thread in Update.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
	public enum Status { Offline, PendingVerification, NetVerified }

	const float CheckInterval = 5f;
	static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

	/// <summary>The address checked.</summary>
	public string customMethodURL = string.Empty;

	Status _status = Status.PendingVerification;
	Task<Status> _check;
	float _nextCheckTime;

	/// <summary>PendingVerification until the first check has ended.</summary>
	public Status status { get { return _status; } }

	void Start()
	{
		StartCheck();
	}

	void Update()
	{
		if (_check != null)
		{
			if (_check.IsCompleted)
			{
				_status = _check.Result;
				_check = null;
				_nextCheckTime = Time.time + CheckInterval;
			}
		}
		else if (Time.time >= _nextCheckTime)
			StartCheck();
	}

	void StartCheck()
	{
		string url = customMethodURL;
		if (string.IsNullOrEmpty(url))
		{
			_status = Status.Offline;
			_nextCheckTime = Time.time + CheckInterval;
			return;
		}
		_check = Task.Run(() => Check(url));
	}

	static async Task<Status> Check(string url)
	{
		try
		{
			using (HttpResponseMessage answer = await _client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
				return Status.NetVerified;
		}
		catch (Exception)
		{
			return Status.Offline;
		}
	}
}
