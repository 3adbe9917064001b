namespace Selnovia
{
	/// <summary>
	/// Summary description for GlobalPosition.
	/// </summary>
	public struct GlobalPosition
	{
		/// <summary>
		/// A value type, so assigning or passing a GlobalPosition copies all three fields.
		/// </summary>
		public double X;
		public double Y;
		public double Yaw;
		public GlobalPosition(double x, double y, double yaw)
		{
			X = x;
			Y = y;
			Yaw = yaw;
		}
	}
}
