// Starts the game server stand-in (Server.cs): `GameServer [prefix]`, default http://127.0.0.1:5080/.
// Runs until it is stopped (Ctrl+C or a signal).
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
			var server = new Server(prefix);
			server.Start();
			Console.WriteLine("GameServer (stand-in) listening on " + prefix);

			var done = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => done.Set();
			done.Wait();
			server.Stop();
		}
	}
}
