/*
 * Combines six separate numeric inputs into one pose. Each activate call reads inputs 0 to 5 as X,
 * Y, Z, yaw, pitch and roll, publishes the resulting SixDOF on output 0, and sets an empty debug
 * text on output 1.
 */
namespace Selnovia.Modules.UserUtilities
{
	using Selnovia;
	public class Join6DOF : SlotModule
	{

		private object data;

		private string _debugText;

		private SixDOF _positionData = new SixDOF();

		/// <summary>
		/// These hold the last value received for each axis, starting at 0; an axis whose input is
		/// unconnected or reads null keeps its previous value.
		/// </summary>
		private double _x = 0;
		private double _y = 0;
		private double _z = 0;
		private double _yaw = 0;
		private double _pitch = 0;
		private double _roll = 0;

		public Join6DOF( )
		{
			_type = "Join6DOF";
			
			addInput();
			addInput();
			addInput();
			addInput();
			addInput();
			addInput();
			
			addOutput();
			addOutput();
		}

		public override void activate()
		{
			if (_input[0] != null)
			{
				lock (_input[0].Lock)
				{
					data = readInputNoLock(0, false);
					if (data != null)
					{	
						_x = ((CVar)data).ToDouble();
						
					}
				}
			}
			
			if (_input[1] != null)
			{
				lock (_input[1].Lock)
				{
					data = readInputNoLock(1, false);
					if (data != null)
					{
						
						_y = ((CVar)data).ToDouble();
						
					}
				}
			}
			
			if (_input[2] != null)
			{
				lock (_input[2].Lock)
				{
					data = readInputNoLock(2, false);
					if (data != null)
					{
						
						_z = ((CVar)data).ToDouble();
						
					}
				}
			}
			
			if (_input[3] != null)
			{
				lock (_input[3].Lock)
				{
					data = readInputNoLock(3, false);
					if (data != null)
					{
						
						_yaw= ((CVar)data).ToDouble();
						
					}
				}
			}
			
			if (_input[4] != null)
			{
				lock (_input[4].Lock)
				{
					data = readInputNoLock(4, false);
					if (data != null)
					{
						
						_pitch = ((CVar)data).ToDouble();
						
					}
				}
			}
			
			if (_input[5] != null)
			{
				lock (_input[5].Lock)
				{
					data = readInputNoLock(5, false);
					if (data != null)
					{
						
						_roll = ((CVar)data).ToDouble();
						
					}
				}
			}
				
			
			
			// The same _positionData object is refilled from all six axes and set again on every
			// pass, under the output lock.
			lock (_output[0].Lock)
			{
				_positionData.X = _x;
				_positionData.Y = _y;
				_positionData.Z = _z;

				_positionData.Yaw = _yaw;
				_positionData.Pitch = _pitch;
				_positionData.Roll = _roll;

				_output[0].setData(_positionData);
			}

			
			setDebugText(ref _debugText, 1, "");
		}

		public override void cleanUp()
		{
		}
	}

}
