// Test helper: plays the game through the host as a user would, one process a start, in a home
// folder of the test's own; and, for scripts that need objects of a scene no host scene holds,
// runs the engine stand-in in this process.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play : IDisposable
{
	public readonly string Home = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public string Proxy;

	/// <summary>In-process tests keep their settings and saves in a folder of their own, not the user's.</summary>
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void KeepDataAway() {
		string home = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
		Directory.CreateDirectory(home);
		Environment.SetEnvironmentVariable("HOME", home);
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
	}

	public Play() {
		Directory.CreateDirectory(Home);
	}

	public void Dispose() {
		try { Directory.Delete(Home, true); } catch (IOException) { }
	}

	/// <summary>The checkout this test was built from.</summary>
	public static string RepoRoot {
		get {
			foreach (AssemblyMetadataAttribute a in typeof(Play).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()) {
				if (a.Key == "RepoRoot") return Path.GetFullPath(a.Value);
			}
			return null;
		}
	}

	public string DataPath { get { return Path.Combine(Home, ".local", "share", "AdventureGame"); } }

	/// <summary>Starts the host, types the commands, and returns all it printed once it ends.</summary>
	public string Run(bool mobile, params string[] commands) {
		ProcessStartInfo psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll") + (mobile ? " --mobile" : ""));
		psi.RedirectStandardInput = true;
		psi.RedirectStandardOutput = true;
		psi.RedirectStandardError = true;
		psi.UseShellExecute = false;
		psi.Environment["HOME"] = Home;
		psi.Environment.Remove("XDG_DATA_HOME");
		psi.Environment["PATH"] = Path.Combine(RepoRoot, "stubs", "bin") + ":" + Environment.GetEnvironmentVariable("PATH");
		if (Proxy != null) psi.Environment["http_proxy"] = Proxy;
		else psi.Environment.Remove("http_proxy");
		using (Process p = Process.Start(psi)) {
			StringBuilder err = new StringBuilder();
			p.ErrorDataReceived += (s, e) => { if (e.Data != null) err.AppendLine(e.Data); };
			p.BeginErrorReadLine();
			System.Threading.Tasks.Task<string> output = p.StandardOutput.ReadToEndAsync();
			foreach (string c in commands) p.StandardInput.WriteLine(c);
			p.StandardInput.Close();
			Assert.True(p.WaitForExit(120000), "the host did not end");
			return output.Result + err;
		}
	}

	public string Run(params string[] commands) { return Run(false, commands); }

	/// <summary>The part of a host's output after the given command's echo.</summary>
	public static string After(string output, string command) {
		int i = output.LastIndexOf("> " + command + "\n");
		Assert.True(i >= 0, "no output for " + command);
		return output.Substring(i);
	}

	/// <summary>Builds objects as a scene file holds them and runs their scripts through the engine stand-in, in this process.</summary>
	public static void Scene(Action build) {
		Engine.Reset();
		Engine.Build(build);
	}
}
