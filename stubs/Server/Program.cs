// Stands in for the game's web server: `dotnet run --project stubs/Server [-- --port N]` serves WebServer on
// loopback (port from --port, else GAME_SERVER_PORT, else 8080, the port of URLManager.baseURL's default).
using System;
using System.Threading;

public static class ServerProgram
{
	public static void Main(string[] args)
	{
		int port = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8080");
		int i = Array.IndexOf(args, "--port");
		if (i >= 0) port = int.Parse(args[i + 1]);
		WebServer web = new WebServer();
		web.Start(port);
		Console.WriteLine("[server] web on " + web.BaseUrl);
		new Relay().Start(Relay.PortSetting(args));
		Thread.Sleep(Timeout.Infinite);
	}
}
