/*
 * Typed enumerations for OpenCV constants, so depth, origin, alignment, interpolation, threshold,
 * Hough, capture-property and termination codes are passed as named values.
 */
using System;
using System.IO.Ports;
using System.Security;

using Int8_t = System.SByte;
using U_int8_t = System.Byte;
using Int16_t = System.Int16;
using U_int16_t = System.UInt16;
using Int32_t = System.Int32;
using U_int32_t = System.UInt32;
using Int64_t = System.Int64;
using U_int64_t = System.UInt64;

using Selnovia;

/**
 * OpenCV enumerations (as in cv_defs.h) for use with Selnovia.
 **/
namespace Selnovia
{
	/// <summary>
	/// Backed by uint because the two signed depths exceed Int32.MaxValue and would not fit an int
	/// enum.
	/// </summary>
	public enum ImageDepth : uint {
		IPL_DEPTH_1U =  1u,
		IPL_DEPTH_8U =  8u,
		IPL_DEPTH_16U = 16u,
		IPL_DEPTH_32F = 32u,
		IPL_DEPTH_8S = 2147483656u,
		IPL_DEPTH_16S = 2147483664u,
	};
	
	public enum ImageOrigin {
		IPL_ORIGIN_TL,
		IPL_ORIGIN_BL,
	};
	
	public enum ImageAlign {
		IPL_ALIGN_4BYTES = 4,
		IPL_ALIGN_8BYTES = 8,
		IPL_ALIGN_16BYTES = 16,
		IPL_ALIGN_32BYTES = 32,
	};
	

	public enum Interpolation {
		INTER_NN = 0,
		INTER_LINEAR = 1,
		INTER_CUBIC = 2,
		INTER_AREA = 3,
		/// <summary>
		/// 8 and 16 share no bits with the method values 0 to 3, so either can be OR'd onto a
		/// method.
		/// </summary>
		WARP_FILL_OUTLIERS = 8,
		WARP_INVERSE_MAP = 16
	};

	public enum Thresh {
		CV_THRESH_BINARY = 0,
		CV_THRESH_BINARY_INV = 1,
		CV_THRESH_TRUNC = 2,
		CV_THRESH_TOZERO = 3,
		CV_THRESH_TOZERO_INV = 4,
		CV_THRESH_MASK = 7,
		CV_THRESH_OTSU = 8
	};

	

	
	public enum Hough {
		HOUGH_STANDARD = 0,
		HOUGH_PROBABILISTIC = 1,
		HOUGH_MULTI_SCALE = 2,
		HOUGH_GRADIENT =3
	};
	
	
	public enum CaptureProperties {
	  CAP_PROP_POS_MSEC =  0,
	  CAP_PROP_POS_FRAMES = 1,
	  CAP_PROP_POS_AVI_RATIO =  2,
	  CAP_PROP_FRAME_WIDTH = 3,
	  CAP_PROP_FRAME_HEIGHT = 4,
	  CAP_PROP_FPS = 5,
	  CAP_PROP_FOURCC = 6,
	};

	public enum TermCriteria {
		/// <summary>
		/// ITER and NUMBER share the value 1, so converting 1 back to a name can yield either.
		/// </summary>
		CV_TERMCRIT_ITER = 1,
		CV_TERMCRIT_NUMBER = 1,
		CV_TERMCRIT_EPS = 2
	};

}
