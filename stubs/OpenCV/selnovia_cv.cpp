// Stands in for the OpenCV C functions that Debian's OpenCV 4.6 no longer provides
// (cvCalcOpticalFlowPyrLK, cvSaveImage, and the camera capture calls), handing on to OpenCV's C++ API,
// and for the camera device: camera 0 opens the video or image file named by SELNOVIA_CAMERA_FILE.
// Linked against OpenCV's libraries, so every other cv* function is found through this library too.
#include <opencv2/core/core_c.h>
#include <opencv2/imgcodecs.hpp>
#include <opencv2/video/tracking.hpp>
#include <opencv2/videoio.hpp>
#include <cstdlib>

extern "C" void cvCalcOpticalFlowPyrLK(const CvArr* prev, const CvArr* curr, CvArr*, CvArr*,
    const CvPoint2D32f* prev_features, CvPoint2D32f* curr_features, int count, CvSize win_size, int level,
    char* status, float* track_error, CvTermCriteria criteria, int flags)
{
    if (count <= 0) return;
    cv::Mat p0(count, 1, CV_32FC2, (void*)prev_features), p1(count, 1, CV_32FC2, curr_features);
    cv::Mat st(count, 1, CV_8U, status), err;
    if (track_error) err = cv::Mat(count, 1, CV_32F, track_error);
    // The C API's window size is a half size (10 means 21x21); the pyramid buffers are not needed.
    cv::calcOpticalFlowPyrLK(cv::cvarrToMat(prev), cv::cvarrToMat(curr), p0, p1, st,
        track_error ? cv::_OutputArray(err) : cv::_OutputArray(cv::noArray()),
        cv::Size(win_size.width * 2 + 1, win_size.height * 2 + 1), level, cv::TermCriteria(criteria),
        flags & (cv::OPTFLOW_USE_INITIAL_FLOW | cv::OPTFLOW_LK_GET_MIN_EIGENVALS));
}

extern "C" int cvSaveImage(const char* filename, const CvArr* image)
{
    return cv::imwrite(filename, cv::cvarrToMat(image)) ? 1 : 0;
}

// A capture: a camera or video, or a still image given as every frame. The frame returned belongs to it.
struct CvCapture { cv::VideoCapture cap; cv::Mat still, frame; IplImage ipl; };

extern "C" CvCapture* cvCreateCameraCapture(int index)
{
    CvCapture* c = new CvCapture();
    const char* file = std::getenv("SELNOVIA_CAMERA_FILE");
    if (index == 0 && file && *file) {
        c->still = cv::imread(file);
        if (c->still.empty()) c->cap.open(file);
    } else {
        c->cap.open(index);
    }
    if (c->still.empty() && !c->cap.isOpened()) { delete c; return 0; }
    return c;
}

extern "C" IplImage* cvQueryFrame(CvCapture* c)
{
    if (!c) return 0;
    if (!c->still.empty()) c->still.copyTo(c->frame);
    // A video that ends starts again, as a camera never runs out of frames.
    else if (!c->cap.read(c->frame) && !(c->cap.set(cv::CAP_PROP_POS_FRAMES, 0) && c->cap.read(c->frame))) return 0;
    c->ipl = cvIplImage(c->frame);
    return &c->ipl;
}

extern "C" int cvSetCaptureProperty(CvCapture* c, int property_id, double value)
{
    return c && c->cap.isOpened() ? c->cap.set(property_id, value) : 0;
}

extern "C" void cvReleaseCapture(CvCapture** c)
{
    if (c) { delete *c; *c = 0; }
}
