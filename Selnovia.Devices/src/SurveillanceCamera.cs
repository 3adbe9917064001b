/*
 * Serializable Robot subtype with no fields of its own, whose cleanUp override has an empty body.
 */
using System;
using Selnovia;

namespace Selnovia.Devices
{
	[Serializable]
	public class SurveillanceCamera : Robot
	{
		public SurveillanceCamera()
		{
		}

		public override void cleanUp()
		{
		}
	}
}
