/*
 * Pairs two image streams and writes their per-pixel bitwise XOR to output 0. The most recent
 * non-null frame from each input stays in src1 and src2, so whichever side updates is combined
 * with the other side's latest frame. A channel-count mismatch is handled by converting the
 * input-1 frame to input 0's count before the XOR, so the result has input 0's format. Before both
 * sides have delivered, the single available frame is copied through.
 */
using System;
using Selnovia;

namespace Selnovia.Modules.Imaging 
{
	/// <summary>
	/// Summary description for CVXOR.
	/// </summary>
	public class CVXOR : Selnovia.SlotModule, ISlotModule
	{
		/// <summary>
		/// Created from the first input-0 frame and never replaced, so that frame decides the
		/// result's size and channels.
		/// </summary>
		private Image image;

		private Image image1;

		/// <summary>
		/// Neither is ever reset to null, so a stalled input keeps supplying its last frame.
		/// </summary>
		private Image src1;

		private Image src2;

		private Image convertedImage;

		private string _debugText;

		private object data;

		public CVXOR():base()
		{
			_type = "CVXOR";
			_ID = -1;
			image = null;
			image1 = null;
			src1 = null;
			src2 = null;
			convertedImage = null;

			addInputs(2);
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
						src1 = ((Image)data);
					}
				}
			}
			if (_input[1] != null)
			{
				// get input.
				lock(_input[1].Lock)
				{
					data = readInputNoLock(1);
					if (data != null)
					{
						src2 = (Image)data;
					}
				}
			}

			if (src1 != null && src2 != null)
			{


				if ( src1.Channels == src2.Channels )
				{
					// Equal channel counts are XORed directly, e.g. bytes 12 and 10 give 6.
					CV.cvXor( src1.IplImagePtr , src2.IplImagePtr, image.IplImagePtr, IntPtr.Zero );
				}
				else if ( src1.Channels == 3 && src2.Channels == 1 )
				{
					// Built on the first mismatch only, so the warning prints once.
					if (convertedImage == null)
					{
						// clone source1 into convertedImage
						convertedImage = new Image( src1 );
						Console.WriteLine("Warning:: XORImage Image1 is colour XOR Image2  is grayscale, implicit conversion of Image2 to Colour.  Could reduce system perfXORmance!!");
					}

					CV.cvCvtColor( src2.IplImagePtr, convertedImage.IplImagePtr, (int)ColourSpace.CV_GRAY2BGR );
					CV.cvXor( src1.IplImagePtr , convertedImage.IplImagePtr, image.IplImagePtr, IntPtr.Zero );

				}
				else if ( src1.Channels ==1 && src2.Channels == 3 )
				{
					if (convertedImage == null)
					{
						// clone source 1 into convertedImage
						convertedImage = new Image( src1 );
						Console.WriteLine("Warning:: XORImage Image1 is grayscale XOR Image2  is colour, implicit conversion of Image2 to GrayScale.  Could reduce system perfXORmance!!");
					}
					CV.cvCvtColor( src2.IplImagePtr, convertedImage.IplImagePtr, (int)ColourSpace.CV_BGR2GRAY );
					CV.cvXor( src1.IplImagePtr , convertedImage.IplImagePtr, image.IplImagePtr, IntPtr.Zero );
				}
				
				writeOutput(0,image);
			}
			else if (src1 != null && src2 == null )
			{
				image.copyFrom( src1 );
				writeOutput(0,image);
			}
			else if ( src1 == null && src2 != null )
			{
				if (image1 == null)
				{
					// clone src2 into image1
					image1 = new Image( src2 );
				}
				image1.copyFrom( src2 );
				writeOutput(0,image1);
			}
			setDebugText(ref _debugText,1,"");	
		}
		
	}
}
