/*
 * Declares P/Invoke entry points into the native OpenCV C libraries and two helpers that build
 * CvScalar values. Image processing, drawing and detection calls load from the libcv path, while
 * camera capture, windows, key waiting and image saving load from libhighgui. Native objects come
 * back as IntPtr, and each creating call (image, memory storage, cascade, capture) has a matching
 * release call that the caller must make once the object is no longer needed. Structs such as
 * CvSize and CvPoint are passed by value, so their field order has to match the native structs.
 */
using System;
using System.Runtime.InteropServices;


namespace Selnovia
{
    public sealed class CV
    {
	/// <summary>
	/// Each DllImport below names one of these constants, so relocating the native libraries means
	/// changing only these paths.
	/// </summary>
	public const string libcv = "/Library/selnovia/lib/libcv";
	public const string libcxcore = "/Library/selnovia/lib/libcv";
	public const string libcvaux = "/Library/selnovia/lib/libcvaux";
	public const string libhighgui = "/Library/selnovia/lib/libhighgui";

        [DllImport(libcv)] public static extern void cvUseOptimized(int on);

        /// <summary>
        /// The returned IplImage pointer must later go to cvReleaseImage; the Image class passes
        /// its ImageDepth value cast to int as depth.
        /// </summary>
        [DllImport(libcv)] public static extern IntPtr cvCreateImage(CvSize sz, int depth, int channels);

        /// <summary>
        /// Takes the variable by reference because the native call frees the image and sets the
        /// caller's pointer to zero.
        /// </summary>
        [DllImport(libcv)] public static extern void cvReleaseImage(ref IntPtr image);

        /// <summary>
        /// Storage backs the sequences returned by cvHaarDetectObjects and cvHoughLines2; clearing
        /// it reuses its blocks for the next frame.
        /// </summary>
        [DllImport(libcv)] public static extern IntPtr cvCreateMemStorage(int size);

        [DllImport(libcv)] public static extern void cvClearMemStorage(IntPtr storage);

        [DllImport(libcv)] public static extern void cvReleaseMemStorage(ref IntPtr storage);

        [DllImport(libcv)] public static extern IntPtr cvLoadHaarClassifierCascade(
            [MarshalAs(UnmanagedType.LPStr)] string cascade_name, CvSize size);

        [DllImport(libcv)] public static extern void cvReleaseHaarClassifierCascade(ref IntPtr cascade);

        [DllImport(libcv)] public static extern void cvEqualizeHist(IntPtr src, IntPtr dst);

        /// <summary>
        /// Returns a sequence of detected rectangles allocated inside storage, so it stays readable
        /// only until that storage is cleared or released; a scale_factor of 1.1 enlarges the
        /// search window by ten percent per pass.
        /// </summary>
        [DllImport(libcv)] public static extern IntPtr cvHaarDetectObjects(
            IntPtr image, IntPtr cascade, IntPtr storage, double scale_factor,
            int min_neighbors, int flags, CvSize min_size);

        [DllImport(libcv)] public static extern void cvCopy(IntPtr src, IntPtr dst, IntPtr mask);

        [DllImport(libcv)] public static extern void cvFlip(IntPtr src, IntPtr dst, int flip_mode);

        [DllImport(libcv)] public static extern CvSize cvGetSize(IntPtr arr);
      
        [DllImport(libcv)] public static extern void cvResize(IntPtr src, IntPtr dst, int interpolation);

        [DllImport(libcv)] public static extern void cvCvtColor(IntPtr src, IntPtr dst, int code);

        [DllImport(libcv)] public static extern void cvRectangle(IntPtr img, CvPoint pt1, CvPoint pt2, CvScalar color,
                                            int thicknesss, int line_type, int shift);

        [DllImport(libcv)] public static extern IntPtr cvGetSeqElem(ref CvSeq seq, int index);

        [DllImport(libcv)] public static extern void cvSobel(IntPtr src, IntPtr dst, int xorder, int yorder,
                                            int aperture_size);

        [DllImport(libcv)] public static extern void cvCanny(IntPtr image, IntPtr edges, double threshold1,
					    double threshold2, int aperture_size);

        [DllImport(libcv)] public static extern void cvLaplace(IntPtr src, IntPtr dst, int aperture_size);

        [DllImport(libcv)] public static extern void cvConvertScaleAbs(IntPtr src, IntPtr dst, double scale,
					      double shift);

        [DllImport(libcv)] public static extern void cvMinMaxLoc(
                IntPtr src, ref double min_val, ref double max_val, IntPtr pt, IntPtr pt1, IntPtr pt2);

        [DllImport(libcv)] public static extern void cvThreshold(IntPtr src, IntPtr dst, double threshold,
                                            double maxValue, int threshold_type);

        [DllImport(libcv)] public static extern void cvMerge(IntPtr src0, IntPtr src1, IntPtr src2, 
                                            IntPtr src3, IntPtr dst);
                                            
		[DllImport(libcv)] public static extern void cvSplit(IntPtr src, IntPtr dst0, IntPtr dst1, 
                                            IntPtr dst2, IntPtr dst3);

        [DllImport(libcv)] public static extern IntPtr cvHoughLines2(IntPtr image, IntPtr line_storage,
                int method, double rho, double theta, int threshold, double param1, double param2);

        [DllImport(libcv)] public static extern void cvLine(IntPtr img, CvPoint pt1, CvPoint pt2,
                                  CvScalar color, int thickness, int line_type, int shift);

        /// <summary>
        /// corner_count goes in as the capacity of corners and comes back as the number found, so
        /// the array must hold at least that many entries; eig_image and temp_image are scratch
        /// images.
        /// </summary>
        [DllImport(libcv)] public static extern void cvGoodFeaturesToTrack(
             IntPtr image, IntPtr eig_image, IntPtr temp_image, [In, Out] CvPoint2D32f[] corners, ref int corner_count, 
				       double quality_level, double min_distance, IntPtr mask, int block_size, 
				       int use_harris, double k);

        [DllImport(libcv)] public static extern void cvFindCornerSubPix(
            IntPtr image, [In, Out] CvPoint2D32f[] corners, int count, CvSize win, CvSize zero_zone, CvTermCriteria criteria);

        [DllImport(libcv)] public static extern void cvCalcOpticalFlowPyrLK(
          IntPtr prev, IntPtr curr, IntPtr prev_pyr, IntPtr curr_pyr, 
          [In, Out] CvPoint2D32f[] prev_features, [In, Out] CvPoint2D32f[] curr_features, int count, CvSize win_size, int level,
          [In, Out] byte[] status, IntPtr track_error, CvTermCriteria criteria, int flags);

        [DllImport(libcv)] public static extern void cvCircle(IntPtr img, CvPoint center, int radius, CvScalar color, int thickness, int line_type, int shift);

        [DllImport(libcv)] public static extern void cvOr(IntPtr src1, IntPtr scr2, IntPtr dst, IntPtr mask);

        [DllImport(libcv)] public static extern void cvAnd(IntPtr src1, IntPtr scr2, IntPtr dst, IntPtr mask);

        [DllImport(libcv)] public static extern void cvXor(IntPtr src1, IntPtr scr2, IntPtr dst, IntPtr mask);

        [DllImport(libcv)] public static extern void cvNot(IntPtr src1, IntPtr dst);

        /// <summary>
        /// Row comes before column, which is why Image.getPixel passes y then x.
        /// </summary>
        [DllImport(libcv)] public static extern CvScalar cvGet2D(IntPtr image, int row, int col);
     
        [DllImport(libcv)] public static extern void cvSet2D(IntPtr image, int row, int col, CvScalar value);
        

        /// <summary>
        /// Builds the scalar in blue, green, red order to match OpenCV's BGR channel layout:
        /// CV_RGB(255, 0, 0) gives val0 = 0 and val2 = 255.
        /// </summary>
        public static CvScalar CV_RGB(double r, double g, double b)
        {
            return cvScalar(b, g, r, 0);
        }

        public static CvScalar cvScalar(double val0, double val1, double val2, double val3)
        {
            CvScalar sc = new CvScalar();
            sc.val0 = val0;
            sc.val1 = val1;
            sc.val2 = val2;
            sc.val3 = val3;
            return sc;
        }



	[DllImport(libhighgui)] public static extern int cvSetCaptureProperty(IntPtr capture, CaptureProperties property_id, double propValue);

        /// <summary>
        /// The returned frame belongs to the capture and is overwritten by the next query, so it is
        /// not released; Image(IntPtr) wraps such frames with release turned off.
        /// </summary>
        [DllImport(libhighgui)] public static extern IntPtr cvQueryFrame(IntPtr capture);

        [DllImport(libhighgui)] public static extern void cvNamedWindow(string name, int flags);

        /// <summary>
        /// Besides waiting up to msTime milliseconds for a key (0 waits indefinitely), this call
        /// runs the highgui event loop, so windows shown with cvShowImage only repaint while it
        /// runs.
        /// </summary>
        [DllImport(libhighgui)] public static extern int cvWaitKey(int msTime);

        [DllImport(libhighgui)] public static extern void cvShowImage(string name, IntPtr image);

        [DllImport(libhighgui)] public static extern IntPtr cvCreateCameraCapture(int index);

        [DllImport(libhighgui)] public static extern void cvReleaseCapture(ref IntPtr cam);

        [DllImport(libhighgui)] public static extern void cvDestroyWindow(string name);

        [DllImport(libhighgui)] public static extern int cvSaveImage(string filename, IntPtr image);
    }
}
