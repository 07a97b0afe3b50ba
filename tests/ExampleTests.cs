/*
 * Feeds the sample session from the README to the console host's standard input, with a local
 * server behind it, and captures standard output. The output is then split at each "show" command
 * to check the scene's state after each step of the session.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class ExampleTests : SceneTest
{
	[Fact]
	public void HostRunsTheReadmeSession()
	{
		// Created with port 0; the port actually used is read back from server.Port.
		var server = new Server(0, Path.GetTempPath());
		server.Start();
		EndpointManager.ServerURL = "http://127.0.0.1:" + server.Port + "/";
		string readme = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "../../../../README.md"));
		// Takes the lines after the "A sample session" heading, skips the heading and the line
		// after it, and keeps the four-space-indented lines that follow.
		string session = string.Join("\n", readme.Split('\n').SkipWhile(l => !l.StartsWith("A sample session")).Skip(2).TakeWhile(l => l.StartsWith("    ")));
		var output = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetIn(new StringReader(session));
		Console.SetOut(output);
		try
		{
			Program.Main(new string[0]);
		}
		finally
		{
			// Output and the server are restored even when Main throws, so the assertions and
			// later tests run normally.
			Console.SetOut(stdout);
			server.Stop();
		}
		// Five show commands split the output into six parts, the first being everything before
		// the first show.
		string[] shows = output.ToString().Split("> show");
		Assert.Equal(6, shows.Length);
		Assert.Contains("Game/CardPackList/GridList/CardPackRow(Clone)/LblName  text=\"<color=#FC0>Knights Pack</color>\"", shows[1]);
		Assert.Contains("Game/MainHeaderManager/LblGem  text=\"0\"", shows[2]);
		Assert.Equal(5, shows[2].Split('\n').Count(l => l.StartsWith("Game/BuyPackManager/Target/CardListView/GridList/SelectionCard(Clone)/LblName")));
		Assert.Contains("Game/ClosingCard/LblName", shows[3]);
		Assert.Contains("[sound] gold", shows[3]);
		Assert.Contains("Game/ClosingCard/LblName", shows[4]);
		Assert.DoesNotContain("Game/ClosingCard/BtnSell", shows[4]);
		Assert.Matches("> call Game/UserData TownAlertCount\n[0-9]+\n", shows[4]);
		Assert.DoesNotContain("Game/MainHeaderManager/LblGold  text=\"0\"", shows[5]);
		Assert.Contains("Game/FriendListManager/Tab2  disabled", shows[5]);
		Assert.DoesNotContain("Game/ClosingCard", shows[5]);
		Assert.True(File.Exists(Path.Combine(UnityEngine.Application.persistentDataPath, "UserBasic.json")));
	}
}
