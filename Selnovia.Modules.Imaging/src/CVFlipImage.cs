/*
 * Passes each frame from input 0 through Image.flipFrom into a buffer allocated from the first
 * frame and then reused, and writes that buffer to output 0.
 */
using Selnovia;

namespace Selnovia.Modules.Imaging 
{
	/// <summary>
	/// Summary description for CVFlipImage.
	/// </summary>
	public class CVFlipImage : Selnovia.SlotModule, ISlotModule
	{
		private Image image;

		private string _debugText;

		public CVFlipImage():base()
		{
			_type = "CVFlipImage";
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
				// get input.
				lock(_input[0].Lock)
				{
					// The frame is stored in the inherited _data field, not in a local variable.
					_data = readInputNoLock(0);
					if (_data != null)
					{
						if (image == null)
						{
							// clone input
							image = new Image( (Image)_data );
						}	
						image.flipFrom( (Image)_data );
						writeOutput(0,image);
					}
				}
			}
			setDebugText(ref _debugText,1,"");
		}
	}
}
