using System;
using System.IO;
using UnityEngine;

// `dotnet run --project example [FILE]`: plays the game from commands read from FILE or standard input.
TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
bool echo = args.Length > 0 || Console.IsInputRedirected;
GameHost host = GameHost.Start();
string line;
while ((line = input.ReadLine()) != null)
{
	if (echo && line.Trim().Length > 0)
		Console.WriteLine("> " + line.Trim());
	if (!host.Execute(line))
		break;
}
if (Engine.ExceptionCount > 0)
	Console.WriteLine(Engine.ExceptionCount + " script exception(s)");
