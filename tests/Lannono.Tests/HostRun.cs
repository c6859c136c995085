using System;
using System.Diagnostics;
using System.IO;

namespace Lannono.Tests
{
    /// <summary>
    /// Runs the host example (server stand-in, Main, frames) in its own process as a player does: the commands go to
    /// its standard input, one a line, then "quit". Out is what it printed (the `show` listings and the logs), Err its
    /// error log.
    /// </summary>
    internal sealed class HostRun
    {
        public string Out { get; private set; }
        public string Err { get; private set; }

        // The host example's process, its standard streams redirected.
        public static Process Start()
        {
            return Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory,
            });
        }

        public static HostRun Play(params string[] commands)
        {
            using (var p = Start())
            {
                var output = p.StandardOutput.ReadToEndAsync();
                var errors = p.StandardError.ReadToEndAsync();
                foreach (string command in commands)
                {
                    p.StandardInput.WriteLine(command);
                }
                p.StandardInput.WriteLine("quit");
                p.StandardInput.Close();
                if (!p.WaitForExit(120000))
                {
                    p.Kill(true);
                    throw new TimeoutException("the host did not quit");
                }
                return new HostRun { Out = output.Result, Err = errors.Result };
            }
        }
    }
}
