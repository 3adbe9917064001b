/*
 * Runs the built runtime end to end as a user would, with one fresh process per test. The nested
 * Runtime class starts it under a pseudo-terminal and answers its configuration prompts. It also
 * copies the child's console output into one buffer on a background thread. Tests then reach the
 * runtime over the network through Sender and check the replies and the console text. WaitFor
 * moves a cursor through that buffer, so each expected phrase must appear after the previous one,
 * and the order of calls in each test matters. GeneratedRobot is compiled into this assembly, so
 * the download test can send this assembly as main.dll and see which AppDomain runs it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Selnovia;
using Xunit;

public class RuntimeTests
{
    // The runtime as a user starts it: BootstrapCS.exe from build/bin in a terminal (script gives it one),
    // configured with C for a port the test owns; its download folder lies under the test's own TMPDIR.
    sealed class Runtime : IDisposable
    {
        /// <summary>
        /// Either the port passed in by the taken-port test, or a loopback port the OS reported as
        /// free just before the runtime starts.
        /// </summary>
        public readonly int Port;
        /// <summary>
        /// Unique per instance, so concurrent runtimes never share a download folder; Dispose
        /// deletes it recursively.
        /// </summary>
        public readonly string Temp = Path.Combine(Path.GetTempPath(), "runtime-test-" + Guid.NewGuid().ToString("N"));
        readonly Process proc;
        readonly StringBuilder output = new StringBuilder();
        /// <summary>
        /// Offset in output just past the last text WaitFor matched; later waits search only from
        /// here, so a prompt that repeats is matched in order, not at an earlier occurrence.
        /// </summary>
        int seen;

        public Runtime(int takenPort = 0)
        {
            // Binding to port 0 lets the OS pick an unused port; the listener is stopped again so
            // the runtime can bind that port itself.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Port = takenPort != 0 ? takenPort : ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Directory.CreateDirectory(Temp);
            // build/bin lies two levels above the test assembly's base directory.
            string bin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "build", "bin");
            // script runs the command inside a pseudo-terminal, so the runtime sees a terminal; -q
            // quiets it, -f flushes output at once, -e passes on the child's exit code, -c gives
            // the command, and /dev/null discards the typescript.
            var psi = new ProcessStartInfo("script", "-qfec \"mono BootstrapCS.exe\" /dev/null")
                { WorkingDirectory = Path.GetFullPath(bin), UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            // Redirects the runtime's temp folder into Temp, where Folder later looks for the
            // Selnovia subfolder.
            psi.EnvironmentVariables["TMPDIR"] = Temp + "/";
            psi.EnvironmentVariables["TERM"] = "xterm";
            proc = Process.Start(psi);
            // Reads one char at a time because prompts end without a newline; the lock pairs with
            // the one in WaitFor.
            new Thread(() => { int c; while ((c = proc.StandardOutput.Read()) >= 0) lock (output) output.Append((char)c); }) { IsBackground = true }.Start();
            try
            {
                Type("Configure runtime settings?", "c");
                Type("Enter runtime title: ", "Test runtime\r");
                Type("Accept local or remote connections: ", "l");
                // An invalid port first, so the re-prompt for a valid one must appear.
                Type("Enter PORT number: ", "none\r");
                Type("Please enter a valid PORT number: ", Port + "\r");
                // In the taken-port case the constructor stops here and leaves the test to wait
                // for what the runtime prints next.
                if (takenPort != 0) return;
                Type("Waiting for connections on port " + Port, "\r");
                WaitFor("Program Stopped"); // ENTER runs the still empty download folder once
            }
            catch { Dispose(); throw; }
        }

        /// <summary>
        /// Single throws unless exactly one directory exists under Temp/Selnovia.
        /// </summary>
        public string Folder => Directory.GetDirectories(Path.Combine(Temp, "Selnovia")).Single();
        public bool Exited => proc.HasExited;

        public void WaitFor(string text)
        {
            // Polls every 50 ms for up to 20 s.
            for (var sw = Stopwatch.StartNew(); sw.ElapsedMilliseconds < 20000; Thread.Sleep(50))
                lock (output) {
                    int at = output.ToString().IndexOf(text, seen, StringComparison.Ordinal);
                    if (at >= 0) { seen = at + text.Length; return; }
                }
            // The whole captured output goes into the message, so a failed wait shows what the
            // runtime actually printed.
            lock (output) throw new TimeoutException("no \"" + text + "\" in:\n" + output);
        }

        /// <summary>
        /// Keys are sent only once the prompt has appeared, never ahead of it.
        /// </summary>
        public void Type(string after, string keys)
        {
            WaitFor(after);
            Send(keys);
        }

        void Send(string keys)
        {
            proc.StandardInput.Write(keys);
            proc.StandardInput.Flush();
        }

        public void Dispose()
        {
            // Escape stops the runtime; an IOException here means the pipe is already closed and
            // is ignored.
            try { Send("\x1b"); } catch (IOException) { }
            // Kills the process after 5 s; the second WaitForExit ensures it is gone before Temp
            // is deleted.
            if (!proc.WaitForExit(5000)) proc.Kill();
            proc.WaitForExit();
            Directory.Delete(Temp, true);
        }
    }

    static KeyValuePair<string, byte[]> Entry(string name, byte[] bytes) => new KeyValuePair<string, byte[]>(name, bytes);

    [Fact]
    public void AnyDatagramOnItsPortGetsTheRuntimeName()
    {
        using (var rt = new Runtime())
        {
            // Exactly one reply, the name given at the title prompt, and the runtime logs the
            // request.
            Assert.Equal(new[] { "rrT/Name:Test runtime" }, Sender.Discover("127.0.0.1", rt.Port));
            rt.WaitFor("rrT/Discover");
        }
    }

    [Fact]
    public void DownloadRepliesPerFileInOrderRefusesNamesOutsideItsFolderAndDropsAStaleInit()
    {
        using (var rt = new Runtime())
        {
            // A leftover init.dll placed before the download; the test expects it removed.
            File.WriteAllText(Path.Combine(rt.Folder, "init.dll"), "stale");
            var replies = Sender.Download("127.0.0.1", rt.Port, new[] {
                Entry("a.txt", Encoding.ASCII.GetBytes("some text")),
                Entry("b.bin", new byte[] { 0, 1, 2, 255 }),
                Entry("../outside.txt", Encoding.ASCII.GetBytes("no")) });
            rt.WaitFor("Download complete");

            // Each accepted file yields a "transmit" then a "Received File" reply in order; the
            // name leading out of the folder yields only an error.
            Assert.Equal(new[] { "Start download", "transmit", "Received File: a.txt", "transmit", "Received File: b.bin",
                "Error Receiving File" }, replies);
            Assert.Equal("some text", File.ReadAllText(Path.Combine(rt.Folder, "a.txt")));
            Assert.Equal(new byte[] { 0, 1, 2, 255 }, File.ReadAllBytes(Path.Combine(rt.Folder, "b.bin")));
            // The path-escaping name would have landed beside the download folder.
            Assert.False(File.Exists(Path.Combine(rt.Temp, "Selnovia", "outside.txt")));
            Assert.False(File.Exists(Path.Combine(rt.Folder, "init.dll")));
        }
    }

    [Fact]
    public void DownloadedProgramRunsInRobotDomainUntilEscapeThenItsDomainIsUnloaded()
    {
        using (var rt = new Runtime())
        {
            // The test assembly itself becomes main.dll, so GeneratedRobot is the program that
            // runs.
            Sender.Download("127.0.0.1", rt.Port, new[] { Entry("main.dll", File.ReadAllBytes(typeof(GeneratedRobot).Assembly.Location)) });
            rt.WaitFor("Init in RobotDomain");
            // Escape is typed only once Run has printed, so Stop meets a running program.
            rt.Type("Run in RobotDomain", "\x1b");
            rt.WaitFor("Stop in RobotDomain");
            rt.WaitFor("Program Stopped");
            rt.WaitFor("Unloaded RobotDomain");
        }
    }

    [Fact]
    public void TakenPortIsReportedAndTheRuntimeLivesOn()
    {
        using (var udp = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
        {
            // Without this, the runtime's bind on the same UDP port could succeed.
            udp.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, false); // Mono sets it otherwise
            udp.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            using (var rt = new Runtime(((IPEndPoint)udp.LocalEndPoint).Port))
            {
                rt.WaitFor("SocketException 0xD1BA");
                Thread.Sleep(1000);
                // The runtime must still be running a second after reporting the error.
                Assert.False(rt.Exited);
            }
        }
    }
}

namespace Selnovia
{
    // The program RuntimeTests downloads as main.dll: it tells which domain runs it and when that domain unloads.
    public class GeneratedRobot : IRobot
    {
        /// <summary>
        /// Run blocks on this until Stop sets it, or for at most 20 s.
        /// </summary>
        readonly ManualResetEvent stopped = new ManualResetEvent(false);
        /// <summary>
        /// Tells the runtime's RobotDomain apart from the domain that loads it.
        /// </summary>
        static string Domain => AppDomain.CurrentDomain.FriendlyName;

        public Robot Init()
        {
            // Registered inside the running domain, so it prints the "Unloaded RobotDomain" line
            // the test waits for when that domain goes away.
            AppDomain.CurrentDomain.DomainUnload += (s, e) => Console.WriteLine("Unloaded " + Domain);
            Console.WriteLine("Init in " + Domain);
            return null;
        }

        public void Run() { Console.WriteLine("Run in " + Domain); stopped.WaitOne(20000); }
        public void Stop() { Console.WriteLine("Stop in " + Domain); stopped.Set(); }
        public void Pause() { }
        public void Resume() { }
    }
}
