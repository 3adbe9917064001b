/*
 * Combines two image streams with a per-pixel bitwise AND and writes the result to output 0. src1
 * and src2 hold the newest non-null frame from each input, so a new frame on one side is paired
 * with the latest frame from the other. If the channel counts differ, the input-1 frame is first
 * converted to input 0's count, so a combined result has input 0's format. Until both sides have
 * delivered a frame, the one available frame is copied through instead.
 */
using System;
using Selnovia;

namespace Selnovia.Modules.Imaging 
{
	/// <summary>
	/// Summary description for CVAND.
	/// </summary>
	public class CVAND : Selnovia.SlotModule, ISlotModule
	{
		/// <summary>
		/// Result buffer, also used when only input 0 has delivered; allocated from the first
		/// input-0 frame and never replaced, so that frame fixes its size and channel count.
		/// </summary>
		private Image image;

		/// <summary>
		/// Pass-through buffer for when only input 1 has delivered, since image is still null then.
		/// </summary>
		private Image image1;

		/// <summary>
		/// Latest frames from each input; they are never reset to null, so once both inputs have
		/// arrived every later activation takes the combining path.
		/// </summary>
		private Image src1;

		private Image src2;

		private Image convertedImage;

		private string _debugText;

		private object data;

		public CVAND():base()
		{
			_type = "CVAND";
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
					// With equal channel counts the inputs are ANDed directly, e.g. bytes 12 and
					// 10 give 8.
					CV.cvAnd( src1.IplImagePtr , src2.IplImagePtr, image.IplImagePtr, IntPtr.Zero );
				}
				else if ( src1.Channels == 3 && src2.Channels == 1 )
				{
					// Allocated only on the first mismatch, so the warning below prints once.
					if (convertedImage == null)
					{
						// clone source1 into convertedImage
						convertedImage = new Image( src1 );
						Console.WriteLine("Warning:: ANDImage Image1 is colour and Image2  is grayscale, implicit conversion of Image2 to Colour.  Could reduce system perfANDmance!!");
					}

					CV.cvCvtColor( src2.IplImagePtr, convertedImage.IplImagePtr, (int)ColourSpace.CV_GRAY2BGR );
					CV.cvAnd( src1.IplImagePtr , convertedImage.IplImagePtr, image.IplImagePtr, IntPtr.Zero );
				}
				else if ( src1.Channels ==1 && src2.Channels == 3 )
				{
					if (convertedImage == null)
					{
						// clone source 1 into convertedImage
						convertedImage = new Image( src1 );
						Console.WriteLine("Warning:: ANDImage Image1 is grayscale and Image2  is colour, implicit conversion of Image2 to GrayScale.  Could reduce system perfANDmance!!");
					}
					CV.cvCvtColor( src2.IplImagePtr, convertedImage.IplImagePtr, (int)ColourSpace.CV_BGR2GRAY );
					CV.cvAnd( src1.IplImagePtr , convertedImage.IplImagePtr, image.IplImagePtr, IntPtr.Zero );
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
