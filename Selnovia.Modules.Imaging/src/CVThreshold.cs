/*
 * Applies a fixed binary threshold to each frame from input 0 and writes the result to output 0,
 * reusing a buffer allocated from the first frame.
 */
using Selnovia;

namespace Selnovia.Modules.Imaging 
{
	/// <summary>
	/// Summary description for CVThreshold.
	/// </summary>
	public class CVThreshold : Selnovia.SlotModule, ISlotModule
	{
		private Image image;

		private double _thresholdValue;

		/// <summary>
		/// Set only in the constructor.
		/// </summary>
		private double _maxValue;

		private string _debugText;

		public CVThreshold():base()
		{
			_type = "CVThreshold";
			_ID = -1;
			image = null;
			_thresholdValue = 128;
			_maxValue = 255;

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
				lock(_input[0].Lock)
				{
					tmp = readInputNoLock(0);
					if (tmp != null)
					{
						if (image == null)
						{
							// clone input
							image = new Image( (Image)tmp );
						}

						// Pixels above the threshold become _maxValue and all others become 0;
						// with the defaults, 129 becomes 255 and 128 becomes 0.
						CV.cvThreshold( ((Image)tmp).IplImagePtr, image.IplImagePtr, _thresholdValue, _maxValue, (int)Thresh.CV_THRESH_BINARY );
						writeOutput(0,image);
					}
				}
			}
			setDebugText(ref _debugText,1,"");
		}

		public void configure(double thresholdValue)
		{
			// Stored as given, with no sign change.
			_thresholdValue = thresholdValue;
		}
	}
}
