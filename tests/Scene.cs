using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty scene with its own save folder.</summary>
public abstract class SceneTest
{
	protected SceneTest()
	{
		Engine.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
	}

	protected static T Make<T>(string name = null) where T : Component
	{
		return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
	}

	protected static void Frames(int count, float deltaTime = 0.1f)
	{
		for (int i = 0; i < count; i++) Engine.Step(deltaTime);
	}

	/// <summary>Runs frames, with real time for the server's answers, until done or 30 s of game time.</summary>
	protected static void Until(Func<bool> done) { for (int i = 0; i < 300 && !done(); i++) { Engine.Step(0.1f); Thread.Sleep(10); } }

	/// <summary>What the action (and the frames until done, where given) write to the console.</summary>
	protected static string Out(Action a, Func<string, bool> done = null)
	{
		var o = Console.Out; var w = new StringWriter();
		Console.SetOut(w);
		try { a(); if (done != null) Until(() => done(w + "")); } finally { Console.SetOut(o); }
		return w + "";
	}

	/// <summary>A server stand-in on a free port, with the game pointed at it.</summary>
	protected static Server Serve() { var s = new Server(0, Path.GetTempPath()); s.Start(); EndpointManager.ServerURL = "http://127.0.0.1:" + s.Port + "/"; return s; }
}
