/*
 * Managed copies of OpenCV's small value structs, passed by value or by reference to the imports
 * in CV; the default sequential layout keeps fields in declaration order, so that order must match
 * the native structs.
 */
namespace Selnovia
{
    /// <summary>
    /// type is a bit set choosing whether max_iter, epsilon or both end an iteration.
    /// </summary>
    public struct CvTermCriteria
    {
        public int type;
        public int max_iter;
        public double epsilon;

        public CvTermCriteria(int type, int max_iter, double epsilon)
        {
            this.type = type;
            this.max_iter = max_iter;
            this.epsilon = epsilon;
        }
    }

    public struct CvSize
    {
        public int _width;
        public int _height;

        public CvSize(int width, int height)
        {
            _width = width;
            _height = height;
        }

        /// <summary>
        /// Wraps _width so code can use either name; both refer to the same field that native calls
        /// read.
        /// </summary>
        public int width
        {
            get { return _width; }
            set { _width = value; }
        }

        public int height
        {
            get { return _height; }
            set { _height = value; }
        }
    }

    public struct CvPoint
    {
        public int x;
        public int y;

        public CvPoint(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// The casts truncate toward zero, so (3.7, -2.6) becomes (3, -2).
        /// </summary>
        public CvPoint(CvPoint2D32f p)
        {
            x = (int)p.x;
            y = (int)p.y;
        }
    }

    public struct CvPoint2D32f
    {
        public float x;
        public float y;

        public CvPoint2D32f(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public CvPoint2D32f(CvPoint p)
        {
            x = p.x;
            y = p.y;
        }
    }

    public struct CvRect
    {
        public int x;
        public int y;
        public int width;
        public int height;

        public CvRect(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }
}
