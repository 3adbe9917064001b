/*
 * Computes the Laplacian of each frame from input 0 channel by channel and writes an 8-bit image
 * of its magnitudes to output 0. Colour frames are split into planes. Each plane goes through the
 * Laplacian into a signed 16-bit buffer and is rescaled back to 0 to 255 in place, and then the
 * planes are merged again. Gray frames use the first plane alone. Buffer sizes are set by the
 * first frame.
 */
using System;
using Selnovia;

namespace Selnovia.Modules.Imaging 
{
	/// <summary>
	/// CVLaplace
	/// </summary>
	public class CVLaplace : Selnovia.SlotModule, ISlotModule
	{
		private Image laplace;
		private Image outputlaplace;

		/// <summary>
		/// One 8-bit plane per input channel, reused both as the Laplacian source and as the
		/// rescaled result.
		/// </summary>
		private Image[] planes = new Image[3];
		private string _debugText;
		private int _maskSize;

		private double minValue;
		private double maxValue;
		private double scale;

		public CVLaplace():base()
		{
			_type = "CVLaplace";
			_ID = -1;
			_maskSize = 3;
			laplace = null;
			outputlaplace = null;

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
						if ( laplace == null)
						{
							// clone input
							CvSize size = CV.cvGetSize( ((Image)tmp).IplImagePtr );
							for (int i=0; i < ((Image)tmp).Channels; i++)
							{
								planes[i] = new Image( size.width, size.height, ImageDepth.IPL_DEPTH_8U, 1 );
							}
							// Signed 16-bit, so negative second derivatives are kept until
							// rescaling.
							laplace = new Image( size.width, size.height, ImageDepth.IPL_DEPTH_16S, 1 );
							outputlaplace = new Image( size.width, size.height, ImageDepth.IPL_DEPTH_8U, ((Image)tmp).Channels );
						}
						if (outputlaplace.Channels == 3)
						{
							CV.cvSplit(((Image)tmp).IplImagePtr, planes[0].IplImagePtr, planes[1].IplImagePtr, planes[2].IplImagePtr, IntPtr.Zero);
						}
						else // input image is grayscale already, load it up.
						{
							planes[0].copyFrom( (Image)tmp );
						}
						// Each plane is scaled by its own peak, so channel strengths are not
						// comparable in the merged output.
						for (int i=0; i < outputlaplace.Channels; i++)
						{
							CV.cvLaplace( planes[i].IplImagePtr, laplace.IplImagePtr, _maskSize );
							CV.cvMinMaxLoc(laplace.IplImagePtr,ref minValue, ref maxValue, IntPtr.Zero,IntPtr.Zero,IntPtr.Zero);
							minValue = System.Math.Abs(minValue);
							// For example, a min of -1020 and a max of 500 give 255 / 1020 = 0.25;
							// a flat plane takes a divisor of 1 and stays 0.
							scale = 255 / System.Math.Max(System.Math.Max(maxValue,minValue), 1);
							// Takes the absolute value after scaling, e.g. -400 at scale 0.25
							// becomes 100.
							CV.cvConvertScaleAbs(laplace.IplImagePtr, planes[i].IplImagePtr, scale, 0.0);

						}

						if (outputlaplace.Channels == 3)
						{
							CV.cvMerge(planes[0].IplImagePtr, planes[1].IplImagePtr, planes[2].IplImagePtr, IntPtr.Zero, outputlaplace.IplImagePtr);
						}
						else // input image is grayscale already, load it up.
						{
							outputlaplace.copyFrom( planes[0] );
						}

						

				
						writeOutput(0, outputlaplace);
					}
				}
			}
			setDebugText(ref _debugText,1,"");
		}

		/// <summary>
		/// Accepts apertures 1, 3, 5 or 7; any other value resets the aperture to 3.
		/// </summary>
		public void configure(int maskSize)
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
		}
}
}
