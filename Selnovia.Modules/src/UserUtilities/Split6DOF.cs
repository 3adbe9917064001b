/*
 * Splits one SixDOF pose from input 0 into six CDouble values: X, Y, Z, yaw, pitch and roll on
 * outputs 0 to 5, with an empty debug text on output 6.
 */
namespace Selnovia.Modules.UserUtilities
{
	using Selnovia;
	public class Split6DOF : SlotModule
	{

		private string _debugText;
		private object data;
		/// <summary>
		/// Holds the last pose received; when the input is unconnected or reads null, the previous
		/// pose is published again.
		/// </summary>
		private SixDOF _positionData = new SixDOF();
		
		private CDouble _x = new CDouble(0);
		private CDouble _y = new CDouble(0);
		private CDouble _z = new CDouble(0);
		private CDouble _yaw = new CDouble(0);
		private CDouble _pitch = new CDouble(0);
		private CDouble _roll = new CDouble(0);
		
		public Split6DOF( )
		{
			_type = "Split6DOF";
			
			addOutput();
			addOutput();
			addOutput();
			addOutput();
			addOutput();
			addOutput();
			addOutput();
			
			addInput();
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
						
						_positionData.copyFrom((SixDOF)data);
					}
				}
			}
			
			// Each axis has its own CDouble field, which is refilled and set under that output's
			// lock on every pass.
			lock (_output[0].Lock)
			{
				_x.Data = _positionData.X;
				_output[0].setData(_x);
			}

			lock (_output[1].Lock)
			{
				_y.Data = _positionData.Y;
				_output[1].setData(_y);
			}

			lock (_output[2].Lock)
			{
				_z.Data = _positionData.Z;
				_output[2].setData(_z);
			}

			lock (_output[3].Lock)
			{
				_yaw.Data = _positionData.Yaw;
				_output[3].setData(_yaw);
			}
				
			lock (_output[4].Lock)
			{
				_pitch.Data = _positionData.Pitch;
				_output[4].setData(_pitch);
			}

			lock (_output[5].Lock)
			{
				_roll.Data = _positionData.Roll;
				_output[5].setData(_roll);
			}
			
			setDebugText(ref _debugText, 6, "");
		}

		public override void cleanUp()
		{
		}
	}

}
