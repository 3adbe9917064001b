/*
 * Drives a robot's motion command from set-points: a position change on input 2 becomes a timed
 * move, or a feedback-tracked move when input 6 carries per-cycle travel, while a speed set-point
 * on input 4 is passed straight through. Each activate first handles the emergency-stop flag on
 * input 0 and the stop command on input 1, and returns early while processing is disabled.
 * Translation and yaw moves share one _moveCommand, which is published on output 1 under that
 * output's lock, so each publish also carries the other axis group's latest values. Output 0
 * echoes the stop state, output 2 reports whether no move is running, and output 3 takes debug
 * text.
 */
using System;
using System.Threading;

using Selnovia;

namespace Selnovia.Modules.MotionController
{
    public class SimpleMotionController : SlotModule
    {

        /// <summary>
        /// Planar length of the active translation target; _distanceMoved sums feedback travel
        /// toward it.
        /// </summary>
        private double _distanceSP;
        private double _distanceMoved;

        /// <summary>
        /// Yaw of the active rotation target; _angleMoved sums signed yaw feedback toward it.
        /// </summary>
        private double _angleSP;
        private double _angleMoved;

        /// <summary>
        /// Overwritten by configure, and whenever input 3 yields a speed.
        /// </summary>
        private SixDOF _speed = new SixDOF(.05, 0, 0, 0, 0, .05);

        /// <summary>
        /// Start stamps and expected durations of timed moves, in milliseconds from
        /// Environment.TickCount masked to non-negative values; _currentTimeDelta holds the elapsed
        /// time of the latest check.
        /// </summary>
        private int _angleTime;
        private int _angleTimeDelta;
        private int _distanceTime;
        private int _distanceTimeDelta;
        private int _currentTimeDelta;

        /// <summary>
        /// True from the start of a move until its time or feedback total is reached, a stop, or a
        /// too-small speed; together they decide _moduleClear.
        /// </summary>
        private bool _moveDistanceExecuting;
        private bool _moveAngleExecuting;
        private int _temp;

        private CBool _moduleClear = new CBool(true);

        private bool _enableProcessing = true;

        /// <summary>
        /// Holds 1 while stopped through input 0 and is published on output 0.
        /// </summary>
        private CInt _eStop = new CInt(0);
        private SixDOF _moveCommand = new SixDOF();

        private string _debugText = "";

        private SixDOF _posChange = new SixDOF();
        private SixDOF _feedback = new SixDOF();

        public SimpleMotionController()
        {

            _type = "2D_MotionController";
            // Seven inputs: 0 emergency stop, 1 stop command, 2 position change, 3 move speed, 4
            // speed set-point, 5 speed feedback, 6 position feedback. Four outputs: 0 stop state,
            // 1 motion command, 2 module clear, 3 debug text. These indices must match the ones
            // used in activate.
            addInput();
            addInput();
            addInput();
            addInput();
            addInput();
            addInput();
            addInput();

            addOutput();
            addOutput();
            addOutput();
            addOutput();
        }

        /// <summary>
        /// Sets the default speeds for timed moves; input 3 replaces them once it delivers a speed.
        /// </summary>
        public void configure(string name, double distSpeed, double angleSpeed)
        {
            _name = name;
            _speed.X = distSpeed;
            _speed.Yaw = angleSpeed;
        }

        public override void activate()
        {
            _scratch = "";

            // Input 0 is handled before the early return, so an emergency stop still applies while
            // processing is disabled. Any value other than 1 clears the stop, but clearing leaves
            // processing off; only a stop command of 0 on input 1 turns it back on.
            if (readInput(ref _temp, 0, true))
            {
                if (_temp == 1)
                {
                    emergencyStop();
                }
                else
                {
                    clearEmergencyStop();
                }
            }

            if (readInput(ref _temp, 1, true))
            {
                stop(_temp);
            }

            // While disabled, nothing below runs, so the module-clear and debug updates are
            // skipped.
            if (!_enableProcessing)
            {
                return;
            }

            // The same position change feeds both the translation and the yaw routines, and each
            // decides from the whole vector being empty or not. Completion checks for running
            // moves therefore happen only on cycles when input 2 yields an empty vector.
            if (readInput(_posChange, 2, true))
            {
                // The speed on input 3 is optional. If it is absent, the last speed is reused,
                // which starts at 0.05 for X and yaw.
                readInput(_speed, 3, true);
                // Position feedback on input 6 selects the feedback-tracked variants; without it,
                // the moves are timed.
                if (readInput(_feedback, 6, true))
                {
                    moveDistanceFeedback(_posChange, _feedback, _speed);
                    moveAngleFeedback(_posChange, _feedback, _speed);
                }
                else
                {
                    moveDistance(_posChange, _speed);
                    moveAngle(_posChange, _speed);
                }

            }
            // A speed set-point on input 4 is published after the position-based routines, so it
            // replaces whatever they put on output 1 this cycle.
            if (readInput(_posChange, 4, true))
            {
                if (readInput(_feedback, 5, true))
                {
                    moveSpeedFeedback(_posChange, _feedback);
                }
                else
                {
                    moveSpeed(_posChange);
                }
            }

            // For example, a finished yaw turn with a translation still running reports false.
            _moduleClear.Data = !(_moveAngleExecuting || _moveDistanceExecuting);

            lock (_output[2].Lock)
            {
                _output[2].setData(_moduleClear);
            }
                        
            setDebugText(ref _debugText, 3, _scratch);
        }

        /// <summary>
        /// Publishes 1 on output 0 and disables processing; running moves are not cleared here.
        /// </summary>
        public void emergencyStop()
        {
            _eStop.Data = 1;
            _enableProcessing = false;

            lock (_output[0].Lock)
            {
                _output[0].setData(_eStop);
            }
        }

        /// <summary>
        /// Publishes 0 on output 0 only; _enableProcessing stays as it was.
        /// </summary>
        public void clearEmergencyStop()
        {
            _eStop.Data = 0;

            lock (_output[0].Lock)
            {
                _output[0].setData(_eStop);
            }
        }

        /// <summary>
        /// Commands 1 and 2 both halt: processing is disabled, both move flags drop, and a cleared
        /// command is published. Command 0 re-enables processing; any other value does nothing.
        /// </summary>
        public void stop(int stopCommand)
        {
            if (stopCommand == 1 || stopCommand == 2)
            {
                _enableProcessing = false;

                _moveDistanceExecuting = false;
                _moveAngleExecuting = false;

                _moveCommand.clear();
                lock (_output[1].Lock)
                {
                    _output[1].setData(_moveCommand);
                }
            }
            else if (stopCommand == 0)
            {
                _enableProcessing = true;
            }
        }

        /// <summary>
        /// Copies the set-point into the shared command and publishes it; the move flags are not
        /// touched.
        /// </summary>
        public void moveSpeed(SixDOF speedSP)
        {
            _moveCommand.copyFrom(speedSP);
            lock (_output[1].Lock)
            {
                _output[1].setData(_moveCommand);
            }
        }

        public void moveSpeedFeedback(SixDOF speedSP, SixDOF feedback)
        {
            _moveCommand.copyFrom(speedSP);
            lock (_output[1].Lock)
            {
                _output[1].setData(_moveCommand);
            }
        }

        /// <summary>
        /// Timed translation. A non-empty vector starts a move, and later empty vectors check
        /// whether the expected duration has elapsed, then zero X, Y and Z. Example: distance (3,
        /// 4) with speed (0.05, 0) gives _distanceSP 5 and 5 / 0.05 × 1000 = 100000 ms, with
        /// command X 0.05 and Y 0 because speed.Y is 0.
        /// </summary>
        public void moveDistance(SixDOF distance, SixDOF speed)
        {
            if (_moveDistanceExecuting && distance.isEmpty())
            {
                // TickCount is masked to a non-negative value, and so is the difference, so a move
                // that spans the wrap point still measures its elapsed time.
                _currentTimeDelta = ((System.Environment.TickCount & int.MaxValue) - _distanceTime) & int.MaxValue;
                if (_currentTimeDelta > _distanceTimeDelta)
                {
                    _scratch += "MC: DISTANCE FINISHED  current time is "+ (System.Environment.TickCount & int.MaxValue)+"\n";
                    lock (_output[1].Lock)
                    {
                        _moveCommand.X = 0;
                        _moveCommand.Y = 0;
                        _moveCommand.Z = 0;
                        _output[1].setData(_moveCommand);
                    }
                    _moveDistanceExecuting = false;
                }
            }
            else if (!distance.isEmpty() && ((System.Math.Abs(speed.X) > 0.01) || (System.Math.Abs(speed.Y) > 0.01)))
            {
                // A yaw-only vector also starts here: _distanceSP and the duration are 0 and X and
                // Y get 0, so the first later empty cycle at least 1 ms on ends it.
                _moveDistanceExecuting = true;
                _distanceSP = System.Math.Sqrt(distance.X * distance.X + distance.Y * distance.Y);
                _distanceTime = System.Environment.TickCount & int.MaxValue;
                _distanceTimeDelta = (int)(System.Math.Abs(_distanceSP / System.Math.Sqrt(speed.X * speed.X + speed.Y * speed.Y)) * 1000);
                lock (_output[1].Lock)
                {
                    _moveCommand.Z = 0;
                    // Only the sign of each distance component is used and the magnitudes come
                    // from speed, so a diagonal target with speed only on X drives X alone.
                    _moveCommand.Y = speed.Y * System.Math.Sign(distance.Y);
                    _moveCommand.X = speed.X * System.Math.Sign(distance.X);
                    _output[1].setData(_moveCommand);
                }
                _scratch += "MC: move command is " + _moveCommand.ToString()+"; time lapse will be "+_distanceTimeDelta+"\n";
            }
            else if (!distance.isEmpty())
            {
                // A speed too small to move with clears and publishes the translation on output 1.
                lock (_output[1].Lock)
                {
                    _moveCommand.X = 0;
                    _moveCommand.Y = 0;
                    _moveCommand.Z = 0;
                    _output[1].setData(_moveCommand);
                }

                _moveDistanceExecuting = false;
            }
        }

        /// <summary>
        /// Feedback translation: the move ends once accumulated travel reaches the set-point, not
        /// after a time. Example: target (3, 4) gives _distanceSP 5; feedback of (0.3, 0.4) per
        /// cycle adds 0.5, so the tenth empty cycle zeroes the command. Unlike moveDistance, no
        /// minimum speed is needed to start.
        /// </summary>
        public void moveDistanceFeedback(SixDOF distance, SixDOF feedback, SixDOF speed)
        {
            // The planar length of each feedback step is accumulated as the distance travelled,
            // like the set-point, which uses both X and Y.
            if (_moveDistanceExecuting && distance.isEmpty())
            {
                _distanceMoved += System.Math.Sqrt(feedback.X * feedback.X + feedback.Y * feedback.Y);
                if (System.Math.Abs(_distanceMoved) >= System.Math.Abs(_distanceSP))
                {
                    lock (_output[1].Lock)
                    {
                        _moveCommand.X = 0;
                        _moveCommand.Y = 0;
                        _moveCommand.Z = 0;

                        _output[1].setData(_moveCommand);
                    }
                    _moveDistanceExecuting = false;
                }
            }
            else if (!distance.isEmpty())
            {
                _moveDistanceExecuting = true;
                _distanceSP = System.Math.Sqrt(distance.X * distance.X + distance.Y * distance.Y);
                // Resetting the total here means a new target restarts the count even if a move
                // was running.
                _distanceMoved = 0;
                lock (_output[1].Lock)
                {
                    _moveCommand.Z = 0;
                    _moveCommand.Y = speed.Y * System.Math.Sign(distance.Y);
                    _moveCommand.X = speed.X * System.Math.Sign(distance.X);
                    _output[1].setData(_moveCommand);
                }
            }
        }

        /// <summary>
        /// Timed yaw turn using only the Yaw component. Example: Yaw 1.57 at speed 0.05 gives 31400
        /// ms and a yaw command of 0.05; Yaw -1.57 gives the same duration and -0.05.
        /// </summary>
        public void moveAngle(SixDOF angle, SixDOF speed)
        {
            if (_moveAngleExecuting && angle.isEmpty())
            {
                _currentTimeDelta = ((System.Environment.TickCount & int.MaxValue) - _angleTime) & int.MaxValue;
                if (_currentTimeDelta > _angleTimeDelta)
                {
                    lock (_output[1].Lock)
                    {
                        _moveCommand.Roll = 0;
                        _moveCommand.Pitch = 0;
                        _moveCommand.Yaw = 0;
                        _output[1].setData(_moveCommand);
                    }
                    _moveAngleExecuting = false;
                }
            }
            else if ((!angle.isEmpty()) && System.Math.Abs(speed.Yaw) > 0.01)
            {
                // A translation-only vector also enters here with Yaw 0, which gives a 0 ms
                // duration and a zero yaw command.
                _scratch += "MC: setting angle distance from distance "+angle.ToString()+" and speed "+speed.ToString()+"\n";
                _moveAngleExecuting = true;
                _angleSP = angle.Yaw;
                _angleTime = System.Environment.TickCount & int.MaxValue;
                _angleTimeDelta = (int)(System.Math.Abs(_angleSP / speed.Yaw) * 1000);
                lock (_output[1].Lock)
                {
                    _moveCommand.Roll = 0;
                    _moveCommand.Pitch = 0;
                    _moveCommand.Yaw = speed.Yaw * System.Math.Sign(angle.Yaw);
                    _output[1].setData(_moveCommand);
                }
                _scratch += "MC: angle command is " + _moveCommand.ToString() + "; time lapse will be "+_angleTimeDelta+"\n";
            }
            else if (!angle.isEmpty())
            {
                // A yaw speed of 0.01 or less zeroes and publishes the rotation and ends any
                // running turn.
                _scratch += "MC: move angle clearing \n";
                lock (_output[1].Lock)
                {
                    _moveCommand.Roll = 0;
                    _moveCommand.Pitch = 0;
                    _moveCommand.Yaw = 0;
                    _output[1].setData(_moveCommand);
                }
                _moveAngleExecuting = false;
            }
        }

        /// <summary>
        /// Feedback yaw turn: signed yaw feedback is summed and compared by magnitude. Example: a
        /// target of -0.6 with feedback of -0.2 per cycle ends on the third empty cycle; feedback
        /// of the opposite sign reduces the sum.
        /// </summary>
        public void moveAngleFeedback(SixDOF angle, SixDOF feedback, SixDOF speed)
        {
            if (_moveAngleExecuting && angle.isEmpty())
            {
                _angleMoved += feedback.Yaw;
                if (System.Math.Abs(_angleMoved) >= System.Math.Abs(_angleSP))
                {
                    lock (_output[1].Lock)
                    {
                        _moveCommand.Roll = 0;
                        _moveCommand.Pitch = 0;
                        _moveCommand.Yaw = 0;
                        _output[1].setData(_moveCommand);
                    }
                    _moveAngleExecuting = false;
                }
            }
            else if (!angle.isEmpty())
            {
                _moveAngleExecuting = true;
                _angleSP = angle.Yaw;
                _angleMoved = 0;
                lock (_output[1].Lock)
                {
                    _moveCommand.Roll = 0;
                    _moveCommand.Pitch = 0;
                    _moveCommand.Yaw = speed.Yaw * System.Math.Sign(angle.Yaw);
                    _output[1].setData(_moveCommand);
                }
            }
        }
        public override void cleanUp()
        {
            
        }
    }
}
