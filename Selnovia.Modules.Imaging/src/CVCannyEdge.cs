/*
 * Runs Canny edge detection on each frame from input 0 and writes the edge map to output 0.
 * Single-channel frames go straight to the detector. Any other frame is treated as BGR and
 * converted into a reusable gray buffer first. Buffers are allocated from the first frame and
 * reused, and configure changes the mask size and thresholds that later activations use.
 */
using System;
using Selnovia;

namespace Selnovia.Modules.Imaging 
{
	/// <summary>
	/// Summary description for CVCannyEdge.
	/// </summary>
	public class CVCannyEdge : Selnovia.SlotModule, ISlotModule
	{
		private Image image;

		private Image grayImage;

		/// <summary>
		/// Canny hysteresis thresholds, 50 and 200 by default; configure stores their absolute
		/// values.
		/// </summary>
		private double _thresh1;

		private double _thresh2;

		private int _maskSize;

		private string _debugText;

		public CVCannyEdge():base()
		{
			_type = "CVCannyEdge";
			_ID = -1;
			_thresh1 = 50;
			_thresh2 = 200;
			_maskSize = 3;
			image = null;
			grayImage = null;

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
						if (((Image)tmp).Channels == 1)
						{
							if (image == null)
							{
								// clone input
								image = new Image( (Image)tmp );
							}
							CV.cvCanny( ((Image)tmp).IplImagePtr, image.IplImagePtr, _thresh1, _thresh2, _maskSize );
						}
						else
						{
							if (grayImage == null)
							{
								Console.WriteLine("Warning:: CannyEdge received colour image on input, implicit conversion to GrayScale.  Could reduce system performance!!");
								// clone input
								CvSize size = CV.cvGetSize( ((Image)tmp).IplImagePtr );
								grayImage = new Image( size.width, size.height, ImageDepth.IPL_DEPTH_8U, 1 );
								// The edge map takes the gray buffer's single-channel 8-bit
								// format; this step is skipped if an earlier gray frame already
								// created it.
								if (image == null)
								{
									image = new Image( grayImage );
								}
					
							}
							CV.cvCvtColor( ((Image)tmp).IplImagePtr, grayImage.IplImagePtr, (int)ColourSpace.CV_BGR2GRAY );
							CV.cvCanny( grayImage.IplImagePtr, image.IplImagePtr, _thresh1, _thresh2, _maskSize );
						}
						writeOutput(0,image);
					}
				}
				setDebugText(ref _debugText,1,"");
			}
		}

		public void configure(int maskSize, double thresh1, double thresh2)
		{
			// Only apertures 1, 3, 5 and 7 are kept; any other value, e.g. 4, falls back to 3.
			switch (maskSize)
			{
				case 1:
				case 3:
				case 5:
				case 7:
					_maskSize = maskSize;
					break;
				default:
					_maskSize = 3;
					break;
			}

			_thresh1 = System.Math.Abs(thresh1);
			_thresh2 = System.Math.Abs(thresh2);

		}

	}
}
