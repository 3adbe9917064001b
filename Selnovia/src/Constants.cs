namespace Selnovia
{
	/// <summary>
	/// Constants used by the methods and Selnovia.Net
	/// </summary>
	public class Constants
	{
        public const double PI = 3.14159265358979323846;
        /// <summary>
        /// Natural logarithm of two, kept to the precision a double holds.
        /// </summary>
        public const double LOG2 = 0.693147180559945309; // ln(2)
    }
}
