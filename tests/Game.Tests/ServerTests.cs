/*
 * Starts the Python server script from the repository's stubs folder on a free loopback port and
 * points the host at it through http_proxy. The tests then check what reached the server, what the
 * host wrote to its data folder and what it printed. Each server is given a file to record reports
 * into and the version it should announce as live. Serve blocks until the server prints its first
 * line, and Stop runs in a finally so that a failing assert does not leave the server running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

public class ServerTests
{
	/// <summary>
	/// Binding port 0 makes the OS choose a free port, which is read back and released. The caller
	/// can then bind it, or use it as an address where nothing listens.
	/// </summary>
	static int FreePort() {
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>Starts the studio server stand-in on a free port and waits until it listens.</summary>
	static Process Serve(string reportFile, string liveVersion, out string proxy) {
		int port = FreePort();
		ProcessStartInfo psi = new ProcessStartInfo("python3");
		foreach (string a in new[] { Path.Combine(Play.RepoRoot, "stubs", "server", "server.py"), port.ToString(), reportFile, liveVersion }) psi.ArgumentList.Add(a);
		psi.RedirectStandardOutput = true;
		psi.UseShellExecute = false;
		Process p = Process.Start(psi);
		// ReadLine blocks until the server prints, so no host is started before the port is
		// listening.
		Assert.StartsWith("Listening", p.StandardOutput.ReadLine());
		proxy = "http://127.0.0.1:" + port;
		return p;
	}

	static void Stop(Process p) {
		p.Kill();
		p.WaitForExit();
		p.Dispose();
	}

	[Fact]
	public void WithConsentReportsReachTheServerAndWithoutNothingIsSent() {
		string file = Path.GetTempFileName();
		Process server = Serve(file, "1.0.0.0", out string proxy);
		try {
			using (Play play = new Play()) {
				play.Proxy = proxy;
				string s = play.Run("click English", "click Yes", "wait 10", "click New", "wait 3");
				string id = File.ReadAllText(Path.Combine(play.DataPath, "..", "reports", "Recording-ID.txt")).Trim();
				// A real card's address, not the loopback's zeros that every Linux machine shares.
				Assert.Matches("^[0-9A-F]*[1-9A-F][0-9A-F]*$", id);
				string reports = File.ReadAllText(file);
				// With consent, code 1009 must arrive carrying the game version and code 1001 with
				// an empty value. Both are tagged with the recording ID that the host wrote to its
				// reports folder.
				Assert.Contains("u=" + id + "\tc=1009\tx=" + Game.VERSION + "\n", reports);
				Assert.Contains("u=" + id + "\tc=1001\tx=\n", reports);
				Assert.Contains("Feedback.Answer: OK", s);
			}
			// The report file is emptied so the refusal run can be checked for sending nothing at
			// all.
			File.WriteAllText(file, "");
			using (Play play = new Play()) {
				play.Proxy = proxy;
				play.Run("click English", "click No", "wait 10", "click New", "wait 3");
				// Refusing consent must not even create the reports folder.
				Assert.False(Directory.Exists(Path.Combine(play.DataPath, "..", "reports")));
				Assert.Equal("", File.ReadAllText(file));
			}
		} finally {
			Stop(server);
			File.Delete(file);
		}
	}

	[Fact]
	public void AnUnreachableServerIsLoggedAsAFailedSubmission() {
		using (Play play = new Play()) {
			play.Proxy = "http://127.0.0.1:" + FreePort();
			string s = play.Run("click English", "click Yes", "wait 3");
			Assert.Contains("Warning: Feedback submission failed.", s);
		}
		bool? delivered = null;
		// In this process, feedback is allowed and then submitted against no reachable proxy.
		// Frames are stepped, up to 600, until the callback sets delivered. The setting is put
		// back before the assert, so a failing test still leaves it off.
		TheGameSettings.inst.allowFeedback = true;
		Play.Scene(() => new Feedback(1, "x", (f, ok) => delivered = ok).submit());
		for (int i = 0; i < 600 && delivered == null; i++) UnityEngine.Engine.Frame();
		TheGameSettings.inst.allowFeedback = false;
		Assert.False(delivered);
	}

	[Fact]
	public void ANewerLiveVersionIsNamedOnTheLabelWhichOpensTheUpdatePage() {
		// Runs once with a live version above the game's and once with an equal one. Only the
		// newer version adds the notice to the label and makes a click open the update page.
		foreach (string live in new[] { "99.0.0.0", Game.VERSION }) {
			Process server = Serve("/dev/null", live, out string proxy);
			try {
				using (Play play = new Play()) {
					play.Proxy = proxy;
					string s = play.Run("click English", "click No", "wait 3", "show", "click VersionLabel");
					bool newer = live != Game.VERSION;
					Assert.Contains("VersionLabel \"Version " + Game.VERSION + (newer ? "\nNew version available" : "\""), Play.After(s, "show"));
					Assert.Equal(newer, Play.After(s, "click VersionLabel").Contains("OpenURL: http://play.studio.example/go/update/?from=" + Game.VERSION));
				}
			} finally {
				Stop(server);
			}
		}
	}
}
