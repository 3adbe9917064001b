using Selnovia;

namespace Selnovia.Modules.Imaging 
{
	/// <summary>
	/// CVImageBuffer
	/// No timing guarantees for this class as memory allocation is non deterministic
	/// </summary>
	public class CVImageBuffer : Selnovia.SlotModule, ISlotModule
	{
		private Image image;

		private string _debugText;

		public CVImageBuffer():base()
		{
			_type = "CVImageBuffer";
			_ID = -1;
			image = null;

			addInputs(1);
			addOutputs(1);
			addOutput();
		}

		override public void cleanUp()
		{
		}

		override public void activate()
		{
			if (_input[0] != null)
			{
				object tmp;
				// get input.
				lock(_input[0].Lock)
				{
					tmp = readInputNoLock(0);
					if (tmp != null)
					{
						// Cloned on the first frame; later frames are copied into this buffer, so
						// they must keep its size and format.
						if (image == null)
						{
							// clone input
							image = new Image( (Image)tmp );
						}
						image.copyFrom( (Image)tmp );
						// Writes a private copy, so downstream keeps a stable frame while the
						// input slot is refilled.
						writeOutput(0,image);
					}
				}
			}
			setDebugText(ref _debugText,1,"");		
		}
	}
}
