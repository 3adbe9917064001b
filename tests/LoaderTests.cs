using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Selnovia.Devices.Robots;
using Xunit;

public class LoaderTests
{
    // As Robot2D uses it: a RobotLoader unwrapped from build/bin/RobotLoader.dll in a domain of its own loads
    // SimpleWallFollower's main.dll, hands back its Sim, runs it on a thread, and passes Pause, Resume and Stop on.
    [Fact]
    public void LoaderRunsTheWallFollowerAndPassesPauseResumeStop()
    {
        string build = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(RobotLoader).Assembly.Location), "..", "..", "build"));
        AppDomain domain = AppDomain.CreateDomain("RobotDomainTest", null, new AppDomainSetup { ApplicationBase = Path.Combine(build, "bin") });
        try
        {
            var loader = (RobotLoader)domain.CreateInstanceFromAndUnwrap(Path.Combine(build, "bin", "RobotLoader.dll"), typeof(RobotLoader).FullName);
            Sim sim = loader.Load(Path.Combine(build, "programs", "SimpleWallFollower", "main.dll")) as Sim;
            Assert.NotNull(sim);
            var run = new Thread(loader.Run) { IsBackground = true };
            run.Start();

            loader.Pause();
            Thread.Sleep(200);
            sim.GetMotionSystem2D(0).X = 99; // the program's I/O loop overwrites this only while it runs
            Thread.Sleep(300);
            Assert.Equal(99, (double)sim.GetMotionSystem2D(0).X);

            loader.Resume();
            var sw = Stopwatch.StartNew();
            while ((double)sim.GetMotionSystem2D(0).X == 99 && sw.ElapsedMilliseconds < 5000) Thread.Sleep(20);
            Assert.NotEqual(99, (double)sim.GetMotionSystem2D(0).X);

            loader.Stop();
            Assert.True(run.Join(5000), "Run did not return after Stop");
        }
        finally
        {
            AppDomain.Unload(domain);
        }
    }
}
