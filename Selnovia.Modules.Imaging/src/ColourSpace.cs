namespace Selnovia.Modules.Imaging
{
	/// <summary>
	/// OpenCV's colour conversion codes used by the filters.
	/// </summary>
	public enum ColourSpace
	{
		CV_BGR2GRAY = 6,
		CV_GRAY2BGR = 8
	}
}
