// Stand-in for the game's servers: entry point, `dotnet run -- [port] [hotfix-folder]`.
using System;
using System.Threading;

public static class Program
{
	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8780;
		string hotfix = args.Length > 1 ? args[1] : "./hotfix";
		var server = new Server(port, hotfix);
		server.Start();
		Console.WriteLine("Listening on http://127.0.0.1:" + server.Port + "/ (hotfix folder " + hotfix + ")");
		Thread.Sleep(Timeout.Infinite);
	}
}
