using System;

public class URLManager {
	// The game's web server; the GAME_SERVER_URL setting points it elsewhere.
	public static string baseURL = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://localhost:8080/";
}
