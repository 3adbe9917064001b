using System;
namespace Selnovia.Devices.IO
{
	/// <summary>
	/// Selnovia.Devices.IO.cs
	/// Creates a camera module for use in framework.xml
	/// the output with ID 0 is the video feed.
	/// </summary>
	public class Camera: SlotModule
	{
		/// <summary>
		/// The camera probability
		/// </summary>
		private CDouble _prob;
		/// <summary>
		/// cameral width
		/// </summary>
		private int _width;
		/// <summary>
		/// cameral height
		/// </summary>
		private int _height;
		/// <summary>
		/// scanrate command
		/// </summary>
		private double _scanRate;
		/// <summary>
		/// last time image was updated
		/// </summary>
		private double _previousScanTime;
		/// <summary>
		/// camera capture handle
		/// </summary>
		private IntPtr _camCapture;
		/// <summary>
		/// The index of the camera to be used
		/// </summary>
		private int _cameraIndex;
		/// <summary>
		/// Current image
		/// </summary>
		private Image _image;
		
		// Constructor
		public Camera()
		{
			try
				{
					_prob = (CDouble)100;
					_width = 320;
					_height = 240;
					_camCapture = new IntPtr();
					_camCapture = IntPtr.Zero;
					_scanRate = 0.033;

					_previousScanTime = DateTime.Now.Ticks*1e-7;
		
					_type = "Camera";

					addOutput();
					addOutput();
		
					addInput();
				}
			catch(Exception ex)
				{
					Console.WriteLine("Error in camera constructor: " + ex);	
				}
		}
		
		/// <summary>
		/// In here is where we actually do our module work.  Every time it is called,
		/// the robot operating system polls the module for information.
		///
		/// Remember, we need to lock our data as we read it so no one writes to it
		/// until we are done reading it.
		/// </summary>
		public override void activate() {
			//READ IMAGE			
			if(Math.Abs(_previousScanTime-(DateTime.Now.Ticks*1e-7))>= _scanRate){
				
				_previousScanTime = DateTime.Now.Ticks*1e-7;
				
				// The new frame pointer is written into the existing _image, which is set up in
				// configure; activate assumes configure has already run.
				_image.IplImagePtr = CV.cvQueryFrame(_camCapture);
				
				_output[0].setData(_image);
				
				if(_input[0] != null)
				{                                   //Not Locking I think i do not use it anywhere to warrent a lock
					_data = readInputNoLock(0,true);
					// Unlike the other sensors, a zero confidence is accepted here.
					if(_data != null)
					{
						_prob = (CDouble)(_data as CVar).ToDouble();
					}
				}
				
				_output[1].setData(_prob);
			}
		}
		
		/// <summary>
		/// This is where the ROS polls the module to tell it to clean up before
		/// it is closed.  Not much to do here.
		/// </summary>
		public override void cleanUp()
			{
				// The capture is released only if configure opened one.
				if(_camCapture!= IntPtr.Zero)
					{
						CV.cvReleaseCapture(ref _camCapture);
					}
			}
		/// <summary>
		/// This configures our camera
		/// </summary>
		public void configure(int camera, int width, int height, double scanRate,int ID)
		{
			// On a Unix host with a major OS version of 8 or more, the camera index follows the
			// requested width: 320 or less picks 2, 640 or more picks 1, and anything in between
			// keeps the given index.
			if((Environment.OSVersion.Version.Major >= 8)& (Environment.OSVersion.Platform.ToString() == "Unix")) //Until Fedora is stable on the Robotics system use this if statement to avoid having to change the configure file.
				{
					if(width <= 320)
					{
						camera = 2;
					}
					if(width >= 640)
					{
						camera = 1;
					}
				}
			// The frame period can only be increased above the 0.033 s default, which is about 30
			// frames per second.
			if(scanRate >= _scanRate)
			{
				_scanRate = scanRate;	
			}
			_cameraIndex = camera;
			_width = width;
			_height = height;
			_camCapture = CV.cvCreateCameraCapture(camera);
			
			// The capture size is always set to 320x240, whatever width and height were passed in.
			CV.cvSetCaptureProperty(_camCapture,  CaptureProperties.CAP_PROP_FRAME_WIDTH, 320);
			CV.cvSetCaptureProperty(_camCapture,  CaptureProperties.CAP_PROP_FRAME_HEIGHT, 240);
			
			// One frame is grabbed here so that _image exists before activate reuses it.
			_image = new Image(CV.cvQueryFrame(_camCapture));
			
			_output[0].setData(_image);
			_output[1].setData(_prob);	
			
			_ID = ID;
		}
	}
}
