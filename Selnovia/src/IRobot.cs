namespace Selnovia
{
	/**
	 * <summary>Robot interface for basic behaviors such as pause and resume.</summary>
	 */
	public interface IRobot
	{
		/// <summary>
		/// Informs the main class this robot exists.
		/// </summary>
		/// <returns></returns>
		Robot Init();
		/// <summary>
		/// Starts robot.
		/// </summary>
		void Run();
		/// <summary>
		/// Stops the robot if still processed.
		/// </summary>
		void Stop();
		/// <summary>
		/// Pauses processing
		/// </summary>
		void Pause();
		/// <summary>
		/// Resumes processing if already paused
		/// </summary>
		void Resume();
	}
}
