/*
 * Writes the bitwise inverse of each frame from input 0 to output 0, using a buffer allocated from
 * the first frame and then reused.
 */
using Selnovia;

namespace Selnovia.Modules.Imaging 
{
	/// <summary>
	/// Summary description for CVNOT.
	/// </summary>
	public class CVNOT : Selnovia.SlotModule, ISlotModule
	{
		private Image image;

		private string _debugText;

		private object data;

		public CVNOT():base()
		{
			_type = "CVNOT";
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
					data = readInputNoLock(0);
					if (data != null)
					{
						if (image == null)
						{
							// clone input
							image = new Image( (Image)data );
						}

						// Each byte is inverted, e.g. 200 becomes 55 in an 8-bit image.
						CV.cvNot( ((Image)data).IplImagePtr , image.IplImagePtr );
						writeOutput(0,image);
					}
				}
			}
			setDebugText(ref _debugText,1,"");
		}
	}
}
