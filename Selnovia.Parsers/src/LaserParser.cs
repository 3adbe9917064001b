/*
 * Turns each range scan into two motion commands by checking the readings at indices 0, 45, 90,
 * 135 and 180 against distance thresholds, then writes X to output 0 and yaw to output 1. Because
 * both are fields, a scan of one value or fewer resends the previous pair.
 */
using Selnovia;

namespace Selnovia
{
    public class LaserParser : SlotModule
    {
        RangeData LaserData;
        CDouble X, yaw;

        public LaserParser()
        {
            LaserData = new RangeData();
            X = new CDouble();
            yaw = new CDouble();
            
            addInputs(1);
            addOutputs(2);
        }

        public override void activate()
        {
            readInput(LaserData, 0, false);

            if (LaserData.ScanData.Size > 1)
            {
                float[] arrayNumber = LaserData.ScanData.Data;

                // Logic state requests in the assignment.
                if (arrayNumber[90] > 0.5 && arrayNumber[45] > 0.5 && arrayNumber[0] > 0.2 && arrayNumber[135] > 0.5 && arrayNumber[180] > 0.2)
                {
                    X = 0.2;
                    yaw = 0;
                }
                else if (!(arrayNumber[90] > 0.5) || !(arrayNumber[45] > 0.5) || arrayNumber[0] <= 0.2)
                {
                    // Taken when the 90 or 45 reading is not above 0.5 or the 0 reading is at most
                    // 0.2; for example, a 90 reading of 0.4 gives yaw -0.2 and X 0.
                    yaw = -0.2;
                    X = 0;
                }
                else if (!(arrayNumber[90] > 0.5) || !(arrayNumber[135] > 0.5) || arrayNumber[180] <= 0.2)
                {
                    // This branch is reached only after the 90, 45 and 0 readings pass, so it
                    // depends on the 135 or 180 reading.
                    yaw = 0.2;
                    X = 0;
                }
                else
                {
                    X = -0.2;
                    yaw = 0;
                }
            }          
                                  
            writeOutput(0, X);
            writeOutput(1, yaw);
        }

        public override void cleanUp()
        {
        }
    }
}
