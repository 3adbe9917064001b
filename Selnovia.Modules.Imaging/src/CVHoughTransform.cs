/*
 * Finds line segments in each frame from input 0 with the probabilistic Hough transform and writes
 * the resulting line sequence to output 0. Colour frames are reduced to gray first, and detection
 * always runs on the private image buffer. Line data lives in native memory storage that is
 * recreated every frame and released in cleanUp. When output 1 is connected, overlayLines is
 * called and imageOut is written there too.
 */
using System;
using Selnovia;

namespace Selnovia.Modules.Imaging 
{
	/// <summary>
	/// Summary description for CVHoughTransform.
	/// </summary>
	public partial class CVHoughTransform : Selnovia.SlotModule, ISlotModule
	{
		private Image image;

		private Image grayImage;

		private Image imageOut;

		private int imageInput;

		/// <summary>
		/// Accumulator resolution: 1 pixel in distance and 0.017453292519943295 radians in angle,
		/// which equals π/180, one degree.
		/// </summary>
		private double _rho;

		private double _theta;

		/// <summary>
		/// For the probabilistic method these are the minimum segment length and the largest gap
		/// joined within one segment; _lineThreshold is the vote count a line needs.
		/// </summary>
		private double _param1;

		private double _param2;

		private int _lineThreshold;

		private IntPtr lineStorage;

		private IntPtr lines;

		private string _debugText;

		public CVHoughTransform():base()
		{
			_type = "CVHoughTransform";
			_ID = -1;
			_rho = 1.0;
			_theta = 0.017453292519943295;
			_param1 = 50;
			_param2 = 10;
			_lineThreshold = 50;
			image = null;
			grayImage = null;
			imageOut = null;
			imageInput = 0;

			lines = IntPtr.Zero;

			addInputs(1);
			addOutputs(2);
			addOutput();
		}

		override public void cleanUp()
		{
			CV.cvReleaseMemStorage(ref lineStorage);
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
						
						// Storage is created per frame and the previous frame's is released here, so
						// the line sequence on output 0 stays valid until the next frame.
						CV.cvReleaseMemStorage(ref lineStorage);
						// A block size of 0 requests the library's default.
						lineStorage = CV.cvCreateMemStorage( 0 );

						if (((Image)tmp).Channels == 1)
						{						
							if (image == null)
							{
								// clone input
								image = new Image( (Image)tmp );
							}
							// The probabilistic transform may alter its source image, so detection
							// runs on this copy and the upstream frame is left untouched.
							image.copyFrom( (Image)tmp );

							lines = CV.cvHoughLines2( image.IplImagePtr, lineStorage, (int)HoughTransformType.CV_HOUGH_PROBABILISTIC, _rho, _theta, _lineThreshold, _param1, _param2 );
						}
						else
						{

							if (grayImage == null)
							{
								Console.WriteLine("Warning:: HoughLines received colour image on input, implicit conversion to GrayScale.  Could reduce system performance!!");
								// clone input
								CvSize size = CV.cvGetSize( ((Image)tmp).IplImagePtr );
								grayImage = new Image( size.width, size.height, ImageDepth.IPL_DEPTH_8U, 1 );
								if (image == null)
								{
									image = new Image( grayImage );
								}
					
							}

							CV.cvCvtColor( ((Image)tmp).IplImagePtr, grayImage.IplImagePtr, (int)ColourSpace.CV_BGR2GRAY );
							image.copyFrom( grayImage );

							lines = CV.cvHoughLines2( image.IplImagePtr, lineStorage, (int)HoughTransformType.CV_HOUGH_PROBABILISTIC, _rho, _theta, _lineThreshold, _param1, _param2 );
						}

						imageInput = 1;

						// write block
						writeOutput(0, lines );

						// check to see if ouput[1] is connected.
						if (_output[1].IsConnected && imageInput > 0)
						{
							overlayLines();
							writeOutput(1, imageOut);
						}
					}
				}
				setDebugText(ref _debugText,2,"");
			}
		}

		/// <summary>
		/// Every value is stored as its absolute value, e.g. a theta of -0.5 becomes 0.5.
		/// </summary>
		public void configure( double rho, double theta, int lineThreshold, double param1, double param2)
		{
			_rho = System.Math.Abs(rho);
			_theta = System.Math.Abs(theta);
			_lineThreshold = System.Math.Abs(lineThreshold);
			_param1 = System.Math.Abs(param1);
			_param2 = System.Math.Abs(param2);
		}



	}
}
