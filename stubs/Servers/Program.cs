// Stands in for the outside servers the game calls: runs StandInServer until Enter is pressed or the process ends.
//   dotnet run --project stubs/Servers -- [port] [treeFile] [serverMessageFile]
// The port defaults to 5080 (examples/GameHost's default); the files to the shipped data/storetree.json and
// data/servermessage.json, copied beside the program.
using System;
using System.Threading;

static class Program
{
	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
		string data = System.IO.Path.Combine(AppContext.BaseDirectory, "data");
		string treeFile = args.Length > 1 ? args[1] : System.IO.Path.Combine(data, "storetree.json");
		string messageFile = args.Length > 2 ? args[2] : System.IO.Path.Combine(data, "servermessage.json");
		StandInServer server = new StandInServer();
		server.Start(port, treeFile, messageFile);
		Console.WriteLine("[Servers] listening on http://127.0.0.1:" + port + "/");
		if (Console.IsInputRedirected)
		{
			Thread.Sleep(Timeout.Infinite);
		}
		Console.ReadLine();
		server.Stop();
	}
}
