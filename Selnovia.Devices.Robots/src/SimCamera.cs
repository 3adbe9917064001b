using System;
using System.Threading;
using Selnovia.Devices;

namespace Selnovia.Devices.Robots
{
	/// <summary>
	/// Module that publishes an Image on output 0 and the input probability on output 1 for one
	/// camera entry.
	/// </summary>
	public class SimCamera : SlotModule
	{
		private double _previousScanTime = 0;
		private int _sensorNumber;
		private Sim _simRobot;
		private Image _image;
		private int[] _imageData;
		private Pixel _pixel = new Pixel();
		private string _debugText;
		private CDouble _prob = new CDouble(100.0); // probability passed into probability system on output
		private CDouble _zeroProb = new CDouble(0.0); // probability passed into probability system on inputs of other sensor processes

		private int _width = 320;
		private int _height = 240;
		private double _scanRate = 0.100;

		public SimCamera(Sim robot)
		{
			_previousScanTime = DateTime.Now.Ticks * .0000001;
			_type = "Camera";
			_simRobot = robot;
			_scanRate = _simRobot.ScanRate;
			addOutput();
			addOutput();
			addOutput();
			addInput();

			// The buffer holds width x height x 3 values, one per colour channel; 320 x 240 gives
			// 230400.
			_simRobot.Camera.Add(new CIntArray(_width*_height*3));
			_image = new Image(_width, _height, ImageDepth.IPL_DEPTH_8U, 3);
		}

		public override void activate()
		{
			_scratch = "";

			if(Math.Abs(_previousScanTime - (DateTime.Now.Ticks * .0000001)) >= _scanRate)
			{
				_previousScanTime = DateTime.Now.Ticks * .0000001;
				
				// probability for this process
				if(_input[0] != null)
				{
					lock(_input[0].Lock)
					{
						_data = readInputNoLock(0, true);
						if(_data != null)
						{
							_prob = ((CVar)_data).ToDouble();
						}
					}
				}
				
				lock(_output[0].Lock)
				{
					// The simulator's frame (red, green, blue per pixel, row by row) is copied
					// into the Image that gets published.
					_imageData = _simRobot.Camera[_sensorNumber].Data;
					for (int y = 0; y < _image.Height; y++)
						for (int x = 0; x < _image.Width; x++)
						{
							int i = (y * _image.Width + x) * 3;
							_pixel.Red = _imageData[i]; _pixel.Green = _imageData[i + 1]; _pixel.Blue = _imageData[i + 2];
							_image.setPixel(x, y, _pixel);
						}
					_output[0].setData(_image);
				}
				_output[1].setData(_prob);
			}
			setDebugText(ref _debugText, 2, _scratch);
		}
		
		public override void cleanUp()
		{
		}
		
		public void configure(int camera, int width, int height, double scanRate, int ID)
		{
			// fastest rate will be sensor scan rate
			if (scanRate >= _scanRate)
			{
				_scanRate = scanRate;
			}			
			if (camera >= 0  && camera < _simRobot.Camera.Count)
			{
				_sensorNumber = camera;
			}
			else
			{
				_sensorNumber = 0;
			}
			_ID = ID;
			_width = width;
			_height = height;
			// Outputs are set at configure time so connected modules have values before the first
			// scan.
			_output[0].setData(_image);
			_output[1].setData(_prob);
		}
	}
}
