using System;
using LocalServer;

// The server stand-in of the test run on 127.0.0.1:2573/44300. AppTest starts it once; a test that needs the
// server down stops the one listening and starts it again here (a fresh store: tests make their own accounts).
static class ServerFixture
{
	static RunningServer restarted;

	public static bool Listening { get { return Program.IsListening(Program.HttpPort); } }

	/// <summary>Stops the server that listens now (first: the one AppTest started).</summary>
	public static void Stop(RunningServer started)
	{
		RunningServer current = restarted ?? started;
		current.Stop();
		restarted = null;
	}

	/// <summary>Starts it again unless something listens already.</summary>
	public static void Start()
	{
		if (!Listening) restarted = ServerStandIn.Start(Program.HttpPort, Program.AccountPort);
	}
}
