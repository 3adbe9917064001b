namespace Selnovia.Modules.Imaging
{
	/// <summary>
	/// What every image filter module implements.
	/// </summary>
	public interface ISlotModule
	{
		void activate();
		void cleanUp();
	}
}
