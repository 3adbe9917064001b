/*
 * Runs face detection on one frame per activation. The frame is made three-channel if needed, then
 * passed to detect_and_draw. Afterwards the image goes to output 0, the detected-face array to
 * output 2 and the found flag to output 3. The native images and the cascade held in fields are
 * released by cleanUp.
 */
using System;
using Selnovia;
using OpenCV;

namespace Selnovia.Modules.ComputerVision
{
	public partial class FaceDetection : SlotModule
	{
		// Misc
		CvSize min_size;
		double image_scale;
		double haar_scale;
		int min_neighbors;
		int haar_flags;

		Image image;
		Image colourImage;
		
		string cascade_name;
		IntPtr storage;
		IntPtr cascade;
		IntPtr gray;
		IntPtr small_img;

        private string _debugText;
        private CIntArray _internalFacesDetected;
        private CIntArray _facesDetected;
        private int _lastUsedIndex;
        private CBool _facesFound;
        private CBool _internalFacesFound;

		public override void cleanUp()
		{
			// The two native images are released only when allocated, while the cascade is
			// released unconditionally.
			if(gray != (IntPtr) 0) 
			{
				CV.cvReleaseImage(ref gray);
			}
			if(small_img != (IntPtr) 0)
			{
				CV.cvReleaseImage(ref small_img);
			}
			CV.cvReleaseHaarClassifierCascade(ref this.cascade);
		}
		
		public override void activate()
		{
            // Cleared before every frame, so an activation without input reports false on output
            // 3.
            _internalFacesFound = false;

			if(this._input[0]!=null)
			{
				lock(_input[0].Lock)
				{
					_data = readInputNoLock(0,true);
					if(_data!=null)
					{
						// Three-channel frames are copied as they are; any other channel count is
						// converted from gray to RGB first.
						if(((Image)_data).Channels == 3)
						{
							if(this.image==null)
							{
								this.image = new Image((Image)_data);
							}
							this.image.copyFrom((Image)_data);
							detect_and_draw(this.image);
						}
						else
						{
							if(this.colourImage==null)
							{
								// colourImage is sized once from the first non-colour frame and
								// then reused.
								CvSize size = CV.cvGetSize(((Image)_data).IplImagePtr);
								colourImage = new Image(size.width,size.height,ImageDepth.Depth8, 3);
								if(this.image==null)
								{
									this.image = new Image(colourImage);
								}
							}
							CV.cvCvtColor(((Image)_data).IplImagePtr,colourImage.IplImagePtr,(int)OpenCV.ColourConversionCode.GRAY2RGB);
							this.image.copyFrom(this.colourImage);
							detect_and_draw(this.image);
							
						}
					}
				}
			}
			
			_data = this.image;
			writeOutput(0,_data);

            // Internal Faces
            lock (_output[2].Lock)
            {
                // The output array is reallocated only when the face count changes, so its length
                // always equals _lastUsedIndex.
                if (_lastUsedIndex != _facesDetected.Size)
                {
                    _facesDetected = new CIntArray(_lastUsedIndex);
                }
                _internalFacesDetected.ToIntArray(_facesDetected.Data);
            }

            _data = _facesDetected;
            this.writeOutput(2, _data);

            // Internal Faces Found
            lock (_output[3].Lock)
            {
                _facesFound.Data = _internalFacesFound;
                writeOutput(3, this._facesFound);
            }

            setDebugText(ref this._debugText, 1, "");
		}
	}
}
