/*
 * Takes a Sobel derivative of each frame from input 0 and writes it to output 0 as an 8-bit image,
 * stretched so the strongest response maps to 255. Colour frames are converted to gray first. The
 * derivative goes into a signed 16-bit buffer, and then cvConvertScaleAbs folds negative responses
 * to positive and scales them. configure sets the aperture and the x and y derivative orders that
 * later frames use.
 */
using System;
using Selnovia;

namespace Selnovia.Modules.Imaging 
{
	/// <summary>
	/// Summary description for CVSobelEdge.
	/// </summary>
	public class CVSobelEdge : Selnovia.SlotModule, ISlotModule
	{
		private Image image;

		/// <summary>
		/// Signed 16-bit buffer for the raw derivative; both paths allocate it together with image,
		/// so the two always exist together.
		/// </summary>
		private Image unscaledImage;

		private Image grayImage;

		private double minValue;

		private double maxValue;

		private double scale;

		/// <summary>
		/// Derivative orders, 1 and 0 by default: the first derivative along x, which responds to
		/// changes across columns.
		/// </summary>
		private int _xOrder;

		private int _yOrder;

		private int _maskSize;

		private string _debugText;

		public CVSobelEdge():base()
		{
			_type = "CVSobelEdge";
			_ID = -1;
			_maskSize = 3;
			_xOrder = 1;
			_yOrder = 0;
			image = null;
			unscaledImage = null;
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
								unscaledImage = new Image( image.Width, image.Height, ImageDepth.IPL_DEPTH_16S, 1 );
							}
							CV.cvSobel( ((Image)tmp).IplImagePtr, unscaledImage.IplImagePtr, _xOrder, _yOrder, _maskSize );
							// For example, a range of -600 to 300 gives a scale of 255 / 600 =
							// 0.425, so -600 maps to 255 and 300 to 127.5 before rounding.
							CV.cvMinMaxLoc(unscaledImage.IplImagePtr,ref minValue, ref maxValue, IntPtr.Zero,IntPtr.Zero,IntPtr.Zero);
							minValue = System.Math.Abs(minValue);
							// An all-zero derivative takes a divisor of 1, so a flat frame gives no edges.
							scale = 255 / System.Math.Max(System.Math.Max(maxValue,minValue), 1);
							CV.cvConvertScaleAbs(unscaledImage.IplImagePtr, image.IplImagePtr, scale, 0.0);
						}
						else // input is colour
						{
							if (grayImage == null)
							{
								Console.WriteLine("Warning:: SobelEdge received colour image on input, implicit conversion to GrayScale.  Could reduce system performance!!");
								// clone input
								CvSize size = CV.cvGetSize( ((Image)tmp).IplImagePtr );
								grayImage = new Image( size.width, size.height, ImageDepth.IPL_DEPTH_8U, 1 );
								if (image == null)
								{
									image = new Image( grayImage );
									unscaledImage = new Image( image.Width, image.Height, ImageDepth.IPL_DEPTH_16S, 1 );

								}
					
							}
							CV.cvCvtColor( ((Image)tmp).IplImagePtr, grayImage.IplImagePtr, (int)ColourSpace.CV_BGR2GRAY );
							CV.cvSobel( grayImage.IplImagePtr, unscaledImage.IplImagePtr, _xOrder, _yOrder, _maskSize );
							CV.cvMinMaxLoc(unscaledImage.IplImagePtr,ref minValue, ref maxValue, IntPtr.Zero,IntPtr.Zero,IntPtr.Zero);
							minValue = System.Math.Abs(minValue);
							scale = 255 / System.Math.Max(System.Math.Max(maxValue,minValue), 1);
							CV.cvConvertScaleAbs(unscaledImage.IplImagePtr, image.IplImagePtr, scale, 0.0);

						}

						writeOutput(0,image);
					}
				}
			}
			setDebugText(ref _debugText,1,"");

		}

		/// <summary>
		/// For example, configure(9, -1, 2) stores mask 3 and orders 1 and 2.
		/// </summary>
		public void configure(int maskSize, int xOrder, int yOrder)
		{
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

			_xOrder = System.Math.Abs(xOrder);
			_yOrder = System.Math.Abs(yOrder);
		}
	}
}
