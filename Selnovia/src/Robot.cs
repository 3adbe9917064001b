using System;

namespace Selnovia
{
	/// <summary>
	/// Base robot whose members are no-ops; subclasses override Name and cleanUp.
	/// </summary>
	public class Robot : System.MarshalByRefObject
	{
		public Robot()
		{
		}

		
		/// <summary>
		/// This property returns the name of the robot
		/// </summary>
		public virtual String Name
		{
			// The base version always returns an empty name and ignores any assignment.
			get {return "";}
			set {}
		}

		public void configure()
		{
			
		}


		/// <summary>
		/// This method should be called before each Module disconnects from the shared data.
		/// The "base" robot object should free any data that may be out on loan.
		/// </summary>
		public virtual void cleanUp()
		{
		}
	}
}
