using System;

namespace Selnovia
{
    /// <summary>
    /// Wraps a scalar in native blue, green, red order; the properties map names to the right
    /// slots.
    /// </summary>
    public class Pixel
    {
        public Pixel()
        {
			_data = new CvScalar();
			_data.val0 = 0;
			_data.val1 = 0;
            _data.val2 = 0;
        }

        /// <summary>
        /// Arguments arrive as red, green, blue but are stored reversed to match native channel
        /// order.
        /// </summary>
        public Pixel(double red, double green, double blue)
        {
			_data = new CvScalar();
			_data.val2 = red;
			_data.val1 = green;
            _data.val0 = blue;
        }

        public double Red
        {
            get { return _data.val2; }
            set { _data.val2 = value; }
        }

        public double Green
        {
            get { return _data.val1; }
            set { _data.val1 = value; }
        }

        public double Blue
        {
            get { return _data.val0; }
            set { _data.val0 = value; }
        }

        public CvScalar Data
        {
            get { return _data; }
            set { _data = value; }
        }

        private CvScalar _data;
    }

    /// <summary>
    /// Owns a native image pointer released in the finaliser; the size fields are only bookkeeping
    /// and are not checked against the native image.
    /// </summary>
    public class Image
    {
		public Image(int width, int height, ImageDepth depth, int channels)
		{
            _releaseImage = true;
			this._width = width;
			this._height = height;
			this._depth = depth;
			this._channels = channels;
			this._image = (CV.cvCreateImage(new CvSize(width,height),(int)depth, channels));
		}
		/// <summary>
		/// Leaves the native pointer zero; copy() allocates one on first use as a destination.
		/// </summary>
		public Image()
		{
			_releaseImage = true;
			this._width = 0;
			this._height = 0;
			this._depth = default(ImageDepth);
			this._channels = 0;
		}
		
		/// <summary>
		/// Copies only the shape; the new native image holds no pixels from the source.
		/// </summary>
		public Image(Image image)
		{
            _releaseImage = true;
			this._width = image.Width;
			this._height = image.Height;
			this._depth = image.Depth;
			this._channels = image.Channels;
			this._image = (CV.cvCreateImage(new CvSize(_width, _height), (int)_depth, _channels));
		}

		/// <summary>
		/// Wraps a native image that OpenCV owns (a captured frame), so it is never released here;
		/// the shape is read from the IplImage header (nChannels at offset 8, depth at 16).
		/// </summary>
		public Image(IntPtr image)
		{
			_releaseImage = false;
			this._image = image;
			if (image == IntPtr.Zero)
				return;
			CvSize size = CV.cvGetSize(image);
			this._width = size.width;
			this._height = size.height;
			this._channels = System.Runtime.InteropServices.Marshal.ReadInt32(image, 8);
			this._depth = (ImageDepth)(uint)System.Runtime.InteropServices.Marshal.ReadInt32(image, 16);
		}

		public IntPtr IplImagePtr
		{
			get {return _image;}
            // Assigning here replaces the pointer without freeing the old one, and the finaliser
            // will later release whatever pointer is held.
            set { _image = value; }
            
		}
		
		public int Width
		{
			get { return _width; }
			set { _width = value; }
		}

		public int Height
        {
            get { return _height; }
            set { _height = value; }
		}

		public ImageDepth Depth
        {
            get { return _depth; }
            set { _depth = value; }
        }

		public int Channels
		{
			get { return _channels; }
			set { _channels = value; }
		}
		
		public override string ToString()
		{
			if (IplImagePtr != IntPtr.Zero) 
			{ 
				return "image; use ImageOut to display"; 
			} 
			else 
			{
                return "image is empty";
			}
		}

		~Image()
        {
            // Runs on the finaliser thread at an unpredictable time, so a pointer handed elsewhere
            // may be freed while still in use.
            if (_releaseImage)
            {
                if (_image != IntPtr.Zero)
                    CV.cvReleaseImage(ref _image);
            }
        }

		// copy a source image to a destintion image
		public static void copy(Image src, Image dest)
		{
			// An empty destination takes the source's shape; a non-empty one is used as is, so its
			// shape must already match the source.
			if(dest.IplImagePtr == IntPtr.Zero)
			{
				dest.Width = src.Width;
				dest.Height = src.Height;
				dest.Depth = src.Depth;
				dest.Channels = src.Channels;
				dest.IplImagePtr = (CV.cvCreateImage(new CvSize(src.Width, src.Height), (int)src.Depth, src.Channels));
			}
			CV.cvCopy(src.IplImagePtr, dest.IplImagePtr, IntPtr.Zero);
		}

		// copy this image to a destination image
		public void copyTo(Image dest)
		{
			copy(this, dest);
		}

		// copy a source image to this image
		public void copyFrom(Image src)
		{
			copy(src, this);
		}
		
		// flip a source image to a destination image
		public static void flip(Image src, Image dest)
		{
			// An empty destination is first made a copy of the source, as copy() does, since a zero
			// destination would flip the source in place.
			if(dest.IplImagePtr == IntPtr.Zero)
				copy(src, dest);
			// Mode 0 flips around the horizontal axis, turning the image upside down.
			CV.cvFlip(src.IplImagePtr, dest.IplImagePtr ,0);
		}

		// flip a source image in place
		public void flip(Image src)
		{
			// A zero destination makes the flip happen in place on src; the instance itself is not
			// touched.
			CV.cvFlip(src.IplImagePtr, IntPtr.Zero ,0);
		}

		// flip this image to a destination image
		public void flipTo(Image dest)
		{
			flip(this, dest);
		}

		// flip source to this image
		public void flipFrom(Image src)
		{
			flip(src, this);
		}

	        // get pixel value from an image at (x, y)
        public void getPixel(int x, int y, Pixel pixel)
        {
            // Coordinates out of range are ignored and leave the pixel unchanged, with no error.
            if (x < this._width && x >= 0 && y < this._height && y >= 0)
            {
                pixel.Data = CV.cvGet2D(this._image, y, x);
            }
        }

        // set pixel value in an image at (x, y)
        public void setPixel(int x, int y, Pixel pixel)
        {
            if (x < this._width && x >= 0 && y < this._height && y >= 0)
            {
                // Native order is row then column, hence y before x.
                CV.cvSet2D(this._image, y, x, pixel.Data);
            }
        }

		private IntPtr _image;
		private bool _releaseImage;
		private int _width;
		private int _height;
		private ImageDepth _depth;
		private int _channels;

    }

}
