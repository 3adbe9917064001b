/*
 * Converts frames between 3-channel BGR and single-channel gray, with the direction fixed at
 * construction. CVImageConvertRGB turns colour into gray and CVImageConvertGray turns gray into
 * colour, and both report the type name CVImageConvert. Frames already in the target channel count
 * pass through untouched.
 */
using Selnovia;

namespace Selnovia.Modules.Imaging 
{
	/// <summary>
	/// Summary description for CVImageConvertRGB.
	/// </summary>
	public class CVImageConvertRGB : Selnovia.Modules.Imaging.CVImageConvert
	{
		public CVImageConvertRGB() : base(ColourSpace.CV_BGR2GRAY)
		{
		}
	}

	/// <summary>
	/// Summary description for CVImageConvertGray.
	/// </summary>
	public class CVImageConvertGray : Selnovia.Modules.Imaging.CVImageConvert
	{
		public CVImageConvertGray() : base(ColourSpace.CV_GRAY2BGR)
		{
		}
	}

	/// <summary>
	/// Summary description for CVImageConvert.
	/// </summary>
	public class CVImageConvert : Selnovia.SlotModule, ISlotModule
	{
		private Image image;

		/// <summary>
		/// Only CV_BGR2GRAY and CV_GRAY2BGR are acted on; for any other value image is never
		/// allocated and every frame takes the pass-through branch.
		/// </summary>
		private ColourSpace convertParam;

		private string _debugText;

		public CVImageConvert(ColourSpace conversionParam):base()
		{
			_type = "CVImageConvert";
			_ID = -1;
			convertParam = conversionParam;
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
					object tmp = readInputNoLock(0);
					if (tmp != null)
					{
						Image input = (Image)tmp;
						if ( image == null )
						{
							// The buffer copies the first frame's size and depth, e.g. a 640x480
							// 8-bit colour frame yields a 640x480 single-channel buffer that is
							// reused from then on.
							if ( convertParam == ColourSpace.CV_BGR2GRAY )
							{
								image = new Image(input.Width, input.Height, input.Depth, 1 );
							}
							if ( convertParam == ColourSpace.CV_GRAY2BGR )
							{
								image = new Image(input.Width, input.Height, input.Depth, 3 );
							}
						}

						if ( convertParam == ColourSpace.CV_BGR2GRAY && input.Channels == 3 )
						{
							// convert to gray
							CV.cvCvtColor(input.IplImagePtr, image.IplImagePtr, (int)ColourSpace.CV_BGR2GRAY );
							writeOutput(0,image);
						}
						else if ( convertParam == ColourSpace.CV_GRAY2BGR && input.Channels == 1 )
						{
							// convert to colour
							CV.cvCvtColor(input.IplImagePtr, image.IplImagePtr, (int)ColourSpace.CV_GRAY2BGR );
							writeOutput(0,image);
						}
						else // just a pass through.
						{
							// Forwards the input object itself, not a copy held in the module's
							// own buffer.
							writeOutput(0,input);
						}
					}
				}
			}
			setDebugText(ref _debugText,1,"");
		}
	}
}
