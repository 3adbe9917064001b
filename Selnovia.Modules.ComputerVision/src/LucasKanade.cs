/*
 * Tracks feature points between successive frames with pyramidal Lucas-Kanade optical flow. Each
 * frame from input 0 is copied into one of two alternating buffers and converted to gray. It then
 * either gets freshly detected corners, or has the previous points tracked into it, with lost
 * points dropped and survivors drawn as green dots. After every step the gray images, pyramids and
 * point arrays are swapped, so the "prev" fields describe the latest frame. Input 1 forces
 * re-detection, input 2 clears the point count, and the outputs carry both point arrays and the
 * annotated frame.
 */
using System;
using Selnovia;
using OpenCV;

namespace Selnovia.Modules.ComputerVision
{
    public class LucasKanade : SlotModule
    {
        // Misc

        public const int maxPoints = 500;
        /// <summary>
        /// When true, the next frame gets new corners instead of tracking. It is set by input 1 or
        /// the first frame and cleared at the end of every step.
        /// </summary>
        private bool needInit = true;
        /// <summary>
        /// Used as the window size both for sub-pixel corner refinement and for the flow search.
        /// </summary>
        private int winSize = 10;

        Image image1;
        Image image2;
        Image tempImage;
        Image outputImage;
        int count;
        /// <summary>
        /// Alternates 0 and 1 to pick image1 or image2, so the frame written to output 2 is not
        /// overwritten by the next copy.
        /// </summary>
        int bufferFlag;
        /// <summary>
        /// Bit 1 tells cvCalcOpticalFlowPyrLK that the previous frame's pyramid is already built.
        /// </summary>
        int flags;
        /// <summary>
        /// Filled per point by the flow call; 0 marks a point that was lost.
        /// </summary>
        byte[] status = new byte[maxPoints];
        CvPoint2D32f[] prevPoints = new CvPoint2D32f[maxPoints];
        CvPoint2D32f[] currPoints = new CvPoint2D32f[maxPoints];
        CvPoint2D32f[] tempPoints;

        Image gray;
        Image prevGray;
        Image pyramid;
        Image prevPyramid;

        private string _debugText;

        public LucasKanade()
        {
            _type = "LucasKanade";
            _ID = -1;
            image1 = null;
            image2 = null;
            outputImage = null;
            gray = null;
            prevGray = null;
            pyramid = null;
            prevPyramid = null;

            // Inputs are the image, the reinit signal and the reset signal. The fourth output
            // takes the debug text.
            addInputs(3);
            addOutputs(3);
            addOutput();
        }

        public override void cleanUp()
        {
        }

        public override void activate()
        {
            // Check for reinitialize signal on input 2
            if (_input[1] != null)
            {
                _data = readInput(1, true);
                if (_data != null)
                {
                    // Any non-null value triggers re-detection; its content is ignored.
                    needInit = true;
                }
            }
            // Check for reset command on input 3
            if (_input[2] != null)
            {
                _data = readInput(2, true);
                if (_data != null)
                {

                    // With count 0, LKStepAlg skips tracking until the next reinit, though buffers
                    // still swap.
                    this.count = 0;
                }
            }

            if (_input[0] != null)
            {
                lock (_input[0].Lock)
                {
                    _data = readInputNoLock(0, true);

                    if (_data != null)
                    {
                        // Initialize arrays, tracking loop, and images the first time an image is received
                        if (image1 == null)
                        {
                            image1 = new Image((Image)_data);
                            image2 = new Image((Image)_data);
                            CvSize size = CV.cvGetSize(((Image)_data).IplImagePtr);
                            // All working images are single-channel 8-bit, sized from the first
                            // frame.
                            gray = new Image(size.width, size.height, ImageDepth.IPL_DEPTH_8U, 1);
                            prevGray = new Image(gray);
                            pyramid = new Image(gray);
                            prevPyramid = new Image(gray);
                            if (image1.Channels == 3)
                            {
                                Console.WriteLine("Warning:: Lucas Kanade received colour image on input, implicit conversion to GrayScale.  Could reduce system performance!!");
                            }
                            needInit = true;
                        }

                        if (bufferFlag == 0)
                        {
                            image1.copyFrom((Image)_data);
                            this.LKStepAlg(image1);
                            this.outputImage = image1;
                            bufferFlag = 1;
                        }
                        else
                        {
                            image2.copyFrom((Image)_data);
                            this.LKStepAlg(image2);
                            this.outputImage = image2;
                            bufferFlag = 0;
                        }
                    }
                }
            }
            // The point arrays are swapped after each step, so prevPoints holds the newest points.
            writeOutput(0, this.prevPoints);
            writeOutput(1, this.currPoints);
            writeOutput(2, this.outputImage);

            setDebugText(ref this._debugText, 3, "");
        }

        private void LKInit(Image frame)
        {
            if (frame.Channels == 3)
            {
                CV.cvCvtColor(frame.IplImagePtr, this.gray.IplImagePtr, (int)OpenCV.ColourConversionCode.RGB2GRAY);
            }
            else
            {
                gray.copyFrom(frame);
            }

            CvSize imageSize = new CvSize();
            imageSize.width = gray.Width;
            imageSize.height = gray.Height;

            // Scratch buffers required by cvGoodFeaturesToTrack. The local tempImage shadows the
            // field of the same name.
            Image eigImage = new Image(imageSize.width, imageSize.height, ImageDepth.IPL_DEPTH_32F, 1);
            Image tempImage = new Image(imageSize.width, imageSize.height, ImageDepth.IPL_DEPTH_32F, 1);

            double qualityLevel = 0.01;
            double minDistance = 10;
            // Passed in as the capacity of currPoints and returned as the number of corners found.
            this.count = LucasKanade.maxPoints;


            // Keeps corners whose quality is at least 0.01 of the best one and at least 10 pixels
            // apart. It uses block size 3 and no Harris detector, so 0.04 has no effect.
            CV.cvGoodFeaturesToTrack(gray.IplImagePtr, eigImage.IplImagePtr, tempImage.IplImagePtr,
                                     currPoints,
                                     ref count,
                                     qualityLevel, minDistance, IntPtr.Zero, 3, 0, 0.04);

            // Refines the corners in place to sub-pixel accuracy, with no dead zone. Refinement
            // stops after 20 iterations or when a corner moves less than 0.03.
            CV.cvFindCornerSubPix(gray.IplImagePtr, currPoints, count,
                                  new CvSize(this.winSize, this.winSize),
                                  new CvSize(-1, -1),
                                  new CvTermCriteria((int)TermCriteria.CV_TERMCRIT_ITER | (int)TermCriteria.CV_TERMCRIT_EPS, 20, 0.03));
        }
        private void LKStepAlg(Image frame)
        {
            if (frame == null)
            {
                return;
            }

            if (frame.Channels == 3)
            {
                CV.cvCvtColor(frame.IplImagePtr, this.gray.IplImagePtr, (int)OpenCV.ColourConversionCode.RGB2GRAY);
            }
            else
            {
                gray.copyFrom(frame);
            }

            if (needInit)
            {
                LKInit(frame);
                // The previous pyramid must be built again for the frame the new points come from.
                flags = 0;
            }
            else if (count > 0)
            {
                // Tracks prevPoints from prevGray into currPoints in gray over three pyramid
                // levels, filling status.
                CV.cvCalcOpticalFlowPyrLK(prevGray.IplImagePtr, gray.IplImagePtr, prevPyramid.IplImagePtr, pyramid.IplImagePtr,
                                            prevPoints,
                                            currPoints, count,
                                            new CvSize(winSize, winSize),
                                            3,
                                            status,
                                            IntPtr.Zero,
                                            new CvTermCriteria((int)TermCriteria.CV_TERMCRIT_ITER | (int)TermCriteria.CV_TERMCRIT_EPS, 20, 0.03), flags);

                // pyramid now holds this frame's levels. After the swap below it becomes
                // prevPyramid, so the next call can skip rebuilding it.
                flags |= 1;

                int k, i;

                // Compacts the surviving points in order. For example, count 4 with status 1,0,1,1
                // moves points 0, 2 and 3 to slots 0 to 2, and count becomes 3.
                for (i = k = 0; i < count; i++)
                {
                    if (status[i] == 0)
                        continue;

                    currPoints[k++] = currPoints[i];
                    CV.cvCircle(frame.IplImagePtr,
                                    new CvPoint(currPoints[i]),
                                    3,
                                    CV.CV_RGB(0, 255, 0),
                                    -1, 8, 0);
                }

                count = k;
            }

            // Swaps rather than copies: this frame's gray, pyramid and points become the "prev"
            // set, and the old buffers are reused next step.
            tempImage = prevGray;
            prevGray = gray;
            gray = tempImage;

            tempImage = prevPyramid;
            prevPyramid = pyramid;
            pyramid = tempImage;

            tempPoints = prevPoints;
            prevPoints = currPoints;
            currPoints = tempPoints;

            needInit = false;
        }
    }
}
