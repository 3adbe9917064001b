using System;
using Selnovia;
using OpenCV;

namespace Selnovia.Modules.ComputerVision
{
	public class SaveJpeg : SlotModule
	{
		// Misc
		private Image _inputImage;

        private string _debugText;

		private int _savedImageCount;
		private string _imageFileName;
		private int _saveResult;
		
		public SaveJpeg()
		{
			//Do Module Specific Work
  		    _type = "SaveJpeg";
            _inputImage = null;
			_imageFileName = "SelnoviaImage";
			_savedImageCount = 0;
			_saveResult = 0;

			addInput();
			addOutput();
		}
		
		public void configure(string filePrefix)
		{
			// A null or empty prefix keeps the current name.
			if (!String.IsNullOrEmpty(filePrefix))
			{
				_imageFileName = filePrefix;
			}
		}

		public override void activate()
		{
			if(this._input[0]!=null)
			{
				lock(_input[0].Lock)
				{
					_data = readInputNoLock(0,true);

					if(_data!=null)
					{
						if(_inputImage==null)
						{
							// The first frame sets the size of the reusable buffer. Later frames
							// are copied into it, so they are assumed to have the same size.
							_inputImage = new Image((Image)_data);
						}
						_inputImage.copyFrom((Image)_data);
						// Save input image as Jpg file
						_saveResult = CV.cvSaveImage(_imageFileName+"_"+_savedImageCount+".jpg",_inputImage.IplImagePtr);
						_scratch = "SAVE: saved "+ _imageFileName + "_" + _savedImageCount + ".jpg with result " + _saveResult;
						// The counter advances even when the save fails, so file numbers are never
						// reused. With the default prefix the files are SelnoviaImage_0.jpg, then
						// SelnoviaImage_1.jpg, and so on.
						_savedImageCount++;
					}
				}
			}

            setDebugText(ref this._debugText, 0, this._scratch);
		}
		
		public override void cleanUp()
		{
		}
	}
}
