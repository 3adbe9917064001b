/*
 * Loads a compiled assembly from a file path, creates its `Selnovia.GeneratedRobot` type as an
 * `IRobot`, and forwards the run and control calls to it. Deriving from `MarshalByRefObject` lets
 * callers in another application domain drive it through a remoting proxy.
 */
using System;
using System.Reflection;
using System.Security;
using System.Security.Policy;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

using Selnovia;

public class RobotLoader : MarshalByRefObject
{
	/// <summary>
	/// Stays null until `Load` creates an instance, so the control methods do nothing before then.
	/// </summary>
	public IRobot robot = null;

	Assembly assembly;
	
	public RobotLoader()
	{
	}
	
	public Robot Load(string code)
	{
		Console.WriteLine("Starting Code: " + code);
		
		try {
			assembly = Assembly.LoadFrom(code);
			Type type = assembly.GetType("Selnovia.GeneratedRobot");
			// If that type is absent, `GetType` returns null and `CreateInstance` throws, which
			// the catch turns into a null result.
			robot = (IRobot) Activator.CreateInstance(type);
		
			if (robot != null) { 
				return robot.Init();
			}
		} catch (Exception e) {
			Console.WriteLine("Load Exception: " + e);
		}
		
		return null;
	}

	public void Run()
	{
		try {
			if (robot != null) {
				robot.Run();
			}
		} catch (Exception e) {
			Console.WriteLine("Run Exception: " + e);
		}
	}
	
	/// <summary>
	/// Unlike `Run`, exceptions thrown by the robot here reach the caller.
	/// </summary>
	public void Stop()
	{
		if (robot != null) {
			robot.Stop();
		}
	}
	
	public void Pause()
	{
		if (robot != null) {
			robot.Pause();
		}
	}
	
	public void Resume()
	{
		if (robot != null) {
			robot.Resume();
		}
	}

    public override object InitializeLifetimeService()
    {
        ILease lease = (ILease)base.InitializeLifetimeService();

        if (lease.CurrentState == LeaseState.Initial)
        {
            // A zero initial lease time gives the object an unlimited lifetime.
            lease.InitialLeaseTime = TimeSpan.Zero;
        }
        return lease;
	}
}
