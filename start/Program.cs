using System;

/// <summary>The host: starts a game by name.</summary>
static class Program {
	static int Main (string[] args) {
		Console.Error.WriteLine("usage: dotnet run --project start -- shooter|farm");
		return 1;
	}
}
