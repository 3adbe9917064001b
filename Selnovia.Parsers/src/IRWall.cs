/*
 * Reads six boolean infrared readings, picks a forward speed X and a turn rate Yaw from the
 * forward and forward-side sensors, and writes them to output slots 0 and 1 on each activate call.
 */
using Selnovia;
namespace Selnovia {
	/// <summary>
    /// Wall following
    /// </summary>
    public partial class IRWall : SlotModule  {
    	CBool FWDPort, PortFWD, PortAft, FWDStar, StarFWD, StarAft;
    	CDouble X, Yaw;
    	
    	public IRWall() {
    		FWDPort = new CBool();
    		PortFWD = new CBool();
    		PortAft = new CBool();
    		FWDStar = new CBool();
    		StarFWD = new CBool();
    		StarAft = new CBool();
    		X = new CDouble();
    		Yaw = new CDouble();
    		addInputs(6);
    		addOutputs(2);
    		
    	}
    	
        public override void activate() {

            readInput(FWDPort, 0, false);            
            readInput(PortFWD, 1, false);            
            readInput(PortAft, 2, false);            
            readInput(FWDStar, 3, false);            
            readInput(StarFWD, 4, false);            
            readInput(StarAft, 5, false);            

			// at a corner with two side IRs
			if (FWDPort.Data && FWDStar.Data) { 
				Yaw = -0.6; X = 0;
			}
			else if ((FWDPort.Data || PortFWD.Data) && !FWDStar.Data) { 
				Yaw = -0.6; X = 0;
			}
			else if ((FWDStar.Data || StarFWD.Data) && !FWDPort.Data) { 
				Yaw = 0.6; X = 0;
			}
			else if (!FWDPort.Data && !FWDStar.Data) {
				X = 0.2; Yaw = 0;
			}
			else {
				Yaw = 0; X = -0.2;
			}
			
			writeOutput(0, X);
			writeOutput(1, Yaw);
			
        }

        public override void cleanUp() {
        }
    }
}
