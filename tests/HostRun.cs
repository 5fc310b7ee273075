using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the host in a fresh process with its own PlayerPrefs file, as a person would: commands in,
/// what it prints out. Fails on any exception or error it prints.
/// </summary>
public class HostRun
{
    public readonly string PrefsFile = NewPrefsFile();

    static string NewPrefsFile()
    {
        return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
    }

    [ModuleInitializer]
    internal static void InProcessPrefs()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", NewPrefsFile());
    }

    /// <summary>
    /// Starts with levels 1 to n unlocked, as after winning them.
    /// </summary>
    public HostRun Unlocked(int levels)
    {
        File.WriteAllText(PrefsFile, "s\tMAP_LEVELS\t" + string.Join(",", Enumerable.Repeat("1", levels)) + "\n");
        return this;
    }

    public string Run(string commands)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        start.Environment["PLAYERPREFS_FILE"] = PrefsFile;
        using (Process host = Process.Start(start))
        {
            host.StandardInput.Write(commands.Replace("; ", "\n"));
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            Assert.True(host.WaitForExit(60000));
            Assert.DoesNotContain("[Exception]", output);
            Assert.DoesNotContain("[Error]", output);
            return output;
        }
    }

    /// <summary>
    /// Every input the host says had no effect.
    /// </summary>
    public static string[] Refusals(string output)
    {
        return output.Split('\n').Where(l => l.Contains(": nothing happens")).ToArray();
    }

    /// <summary>
    /// The screen printed by the last show.
    /// </summary>
    public static string LastScreen(string output)
    {
        return output.Substring(output.LastIndexOf("> show", StringComparison.Ordinal));
    }

    /// <summary>
    /// How many bricks the screen shows.
    /// </summary>
    public static int Bricks(string screen)
    {
        return screen.Split('\n').Count(l => l.TrimStart().StartsWith("Brick_", StringComparison.Ordinal));
    }

    /// <summary>
    /// The line of the first object of that name on the screen, or null.
    /// </summary>
    public static string Line(string screen, string name)
    {
        return screen.Split('\n').FirstOrDefault(l => l.TrimStart().StartsWith(name + " ", StringComparison.Ordinal));
    }
}
