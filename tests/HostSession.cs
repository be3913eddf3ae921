/*
 * Runs the built Host.dll as a separate dotnet process on one session file and returns its
 * standard output for string checks. Run joins prelude files and commands into that file; After
 * cuts the output so a test can inspect what one command printed. Parallel test runs are off for
 * the whole assembly, so hosts and shared game singletons are used by one test at a time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Runs the built host on a session and returns what it printed.</summary>
    public static class HostSession
    {
        /// <summary>The session: the named files of tests/sessions, in order, then the commands.</summary>
        public static string Run(string[] prelude, string commands, int expectedExit = 0)
        {
            // Each prelude file and the commands get a line break after them, so the last line of
            // one file cannot run into the first command of the next.
            StringBuilder session = new StringBuilder();
            foreach (string name in prelude)
            {
                session.AppendLine(Session(name));
            }
            session.AppendLine(commands);
            string file = Path.GetTempFileName();
            File.WriteAllText(file, session.ToString());
            // The host path comes from the test output directory, and both arguments are quoted so
            // paths with spaces reach the host intact.
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" \"" + file + "\"")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
                StandardOutputEncoding = Encoding.UTF8,
            };
            using (Process host = Process.Start(start))
            {
                // Reading all output before waiting keeps the host from blocking on a full output
                // pipe while the test waits for it to exit.
                string output = host.StandardOutput.ReadToEnd();
                Assert.True(host.WaitForExit(60000), "the host did not end");
                File.Delete(file);
                // The printed output is put in the failure message, so a wrong exit code shows
                // what the host did.
                Assert.True(expectedExit == host.ExitCode, "exit " + host.ExitCode + "\n" + output);
                return output;
            }
        }

        /// <summary>A session file of tests/sessions.</summary>
        public static string Session(string name)
        {
            // Session files are read from a sessions folder beside the test assembly, with .txt
            // added to the name.
            return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sessions", name + ".txt"));
        }

        public static string Run(string commands, int expectedExit = 0)
        {
            return Run(new string[0], commands, expectedExit);
        }

        /// <summary>What the session printed after the last line that starts with marker.</summary>
        public static string After(string output, string marker)
        {
            int i = output.LastIndexOf(marker, StringComparison.Ordinal);
            Assert.True(i >= 0, "no " + marker + " in\n" + output);
            return output.Substring(i);
        }
    }
}
