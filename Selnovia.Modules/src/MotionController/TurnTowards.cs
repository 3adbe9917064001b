/*
 * Steers toward a detected target. It reads a detection flag, the target and own poses, and coarse
 * and fine detection flags, then computes the bearing to the target. From that it sets a yaw speed
 * and a forward X speed, which are published on output 0, with debug text on output 1. With no
 * detection, the speed is cleared.
 */
using System;

namespace Selnovia.Modules.MotionController
{
    public class TurnTowards : SlotModule
    {
        private string DebugText;

        private CBool EnemyDetected = new CBool();
        private SixDOF EnemyPosition = new SixDOF();
        private SixDOF CurrentPosition = new SixDOF();
        private CBool CoarseDetect = new CBool();
        private CBool FineDetect = new CBool();
        private double headingToEnemy;

        private SixDOF Speed = new SixDOF();
        private SixDOF _internalSpeed = new SixDOF();

        public TurnTowards()
        {
            _type = "TurnTowards";

            // Inputs 0 to 4 are read in this order in activate; output 0 is the speed and output 1
            // the debug text.
            addInputs(5);

            addOutputs(2);
        }

        public override void activate()
        {
            _scratch = "";
            readInput(EnemyDetected, 0, false);
            readInput(EnemyPosition, 1, false);
            readInput(CurrentPosition, 2, false);
            readInput(CoarseDetect, 3, false);
            readInput(FineDetect, 4, false);

            DebugText = "Turn Towards Module  \n";

            if ((bool)EnemyDetected)
            {
                _scratch += "Enemy detected: position is " + EnemyPosition.ToString() + "\n";
                
                // Sine of the bearing: the Y offset over the straight-line distance. Example: own
                // (0, 0) and target (1, 1) give 0.707, and Asin gives pi/4; target (-1, 1) gives
                // the same pi/4, which the check below turns into 3pi/4. Equal positions divide 0
                // by 0, giving NaN, so every comparison below is false and the yaw speed keeps its
                // previous value.
                headingToEnemy = EnemyPosition.Y - CurrentPosition.Y;
                headingToEnemy /= System.Math.Sqrt(System.Math.Pow(EnemyPosition.X - CurrentPosition.X, 2.0) + System.Math.Pow(EnemyPosition.Y - CurrentPosition.Y, 2.0));
                
                // Asin returns a value in [-pi/2, pi/2]; a target behind (smaller X) is moved to the
                // far side, e.g. 0 becomes pi, so the wrap checks that follow never trigger.
                headingToEnemy = System.Math.Asin(headingToEnemy);
                if (EnemyPosition.X < CurrentPosition.X)
                {
                    headingToEnemy = (headingToEnemy < 0 ? -Math.PI : Math.PI) - headingToEnemy;
                }

                if(headingToEnemy < -Math.PI)
                {
                    headingToEnemy += 2 * Math.PI;
                }
                else if(headingToEnemy > Math.PI)
                {
                    headingToEnemy -= 2 * Math.PI;
                }

                _scratch += "Heading to enemy is " + headingToEnemy + " but my heading is "+CurrentPosition.Yaw + "\n";

                // A bearing above the current yaw sets a negative yaw speed, and one below sets a
                // positive speed. The speed is 0.1 when the coarse flag is set, 0.15 when neither
                // flag is set, and unchanged when only the fine flag is set.
                if (headingToEnemy > CurrentPosition.Yaw)
                {
                    if ((bool)CoarseDetect)
                    {
                        _internalSpeed.Yaw = -0.1;
                    }
                    else if (! (bool) FineDetect)
                    {
                        _internalSpeed.Yaw = -0.15;
                    }
                }
                if (headingToEnemy < CurrentPosition.Yaw)
                {
                    if ((bool)CoarseDetect)
                    {
                        _internalSpeed.Yaw = 0.1;
                    }
                    else if (!(bool)FineDetect)
                    {
                        _internalSpeed.Yaw = 0.15;
                    }
                }
                // Forward speed 0.2 is set only when the target is more than 2 units ahead in X.
                if (EnemyPosition.X > CurrentPosition.X + 2.0)
                {
                    _internalSpeed.X = 0.2;
                }

                _scratch += "SpeedCommand is "+_internalSpeed.ToString()+"\n";
            }
            else
            {
                _scratch += "No enemy detected "; 
                _internalSpeed.clear();
            }

            _scratch += "Current position is "+CurrentPosition.ToString()+"\n";

            // _internalSpeed is cleared only when no target is detected, so while one is, the
            // previous yaw and X commands persist where this cycle sets none.
            Speed.copyFrom(_internalSpeed);

            writeOutput(0, Speed);

            setDebugText(ref DebugText, 1, _scratch);
        }

        public override void cleanUp()
        {

        }
    }
}
