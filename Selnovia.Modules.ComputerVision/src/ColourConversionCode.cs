namespace OpenCV
{
    /// <summary>
    /// OpenCV's colour conversion codes used by the computer vision modules.
    /// </summary>
    public enum ColourConversionCode
    {
        RGB2GRAY = 7
    }
}
