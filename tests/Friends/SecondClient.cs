using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>
/// A second run of the program in its own process, with its own saved data, reaching the same
/// server; it takes commands on its standard input, and what it prints is kept for the test to
/// wait on.
/// </summary>
public class SecondClient : IDisposable
{
	private readonly Process process;
	private readonly List<string> lines = new List<string>();
	private int seen;

	public SecondClient()
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false
		};
		info.Environment["UNITY_PERSISTENT_DATA_PATH"] = Path.Combine(Path.GetTempPath(), "garberio-tests", Guid.NewGuid().ToString("N"));
		process = Process.Start(info);
		DataReceivedEventHandler keep = (sender, line) =>
		{
			if (line.Data != null)
				lock (lines)
					lines.Add(line.Data);
		};
		process.OutputDataReceived += keep;
		process.ErrorDataReceived += keep;
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
	}

	public void Do(params string[] commands)
	{
		foreach (string command in commands)
			process.StandardInput.WriteLine(command);
		process.StandardInput.Flush();
	}

	/// <summary>
	/// Runs this side's frames until the other side prints a line holding the text, after the
	/// lines waited for before.
	/// </summary>
	public string WaitFor(string text, int seconds = 40)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (clock.Elapsed.TotalSeconds < seconds)
		{
			lock (lines)
			{
				int found = lines.FindIndex(seen, line => line.Contains(text));
				if (found >= 0)
				{
					seen = found + 1;
					return lines[found];
				}
			}
			Host.GameHost.Run(0.5f);
		}
		lock (lines)
			Assert.Fail("The second client did not print \"" + text + "\"; its last lines:\n" + string.Join("\n", lines.GetRange(Math.Max(0, lines.Count - 30), Math.Min(30, lines.Count))));
		return null;
	}

	public void Dispose()
	{
		if (!process.HasExited)
			process.Kill();
		process.Dispose();
	}
}
