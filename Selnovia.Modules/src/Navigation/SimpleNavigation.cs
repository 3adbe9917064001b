/*
 * Plans motion toward waypoints: each waypoint from input 1 is split into a turn and a straight
 * move held in a queue, and one step at a time is published as a movement on output 1 with its
 * speed on output 2. activate first handles the emergency-stop value on input 0 and the execution
 * command on input 5 (0 start, 1 stop, 2 pause). While enabled, it then refreshes the pose from
 * input 2, uses the motion-clear flag on input 4 to decide when a step is done, and plans again
 * toward the same target when the reported position has drifted. Output 3 reports whether the
 * queue has run dry, output 4 echoes the execution state, and output 5 takes debug text.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Selnovia;

namespace Selnovia.Modules.Navigation
{
    public class SimpleNavigation : SlotModule
    {
        private CInt _eStop = new CInt(0);
        private CInt _executionCommand = new CInt(0);
        private SixDOF _newPosition = new SixDOF();

        private bool _movingAngle;
        private bool _movingDistance;

        private bool _enableProcessing;

        /// <summary>
        /// Each entry is a double[] of tag, distance, angle and speed; entries tagged 0x74 carry a
        /// yaw angle and those tagged 0x64 a distance.
        /// </summary>
        private System.Collections.Queue _motionQueue = new System.Collections.Queue(5);

        /// <summary>
        /// _last is the previous target, _curr the latest reported pose and _next the target being
        /// driven to; completion and drift checks compare _curr or input 2 with _next.
        /// </summary>
        private SixDOF _last = new SixDOF();
        private SixDOF _curr = new SixDOF();
        private SixDOF _next = new SixDOF();

        private double _dX;
        private double _dY;
        private double _angle;
        private double _distance;
        private double _speed;

        /// <summary>
        /// Offsets within _distPrecision on both X and Y count as arrived, and yaw errors within
        /// _yawPrecision radians need no turn.
        /// </summary>
        private double _distPrecision = 0.1;
        private double _yawPrecision = 0.1;

        private SixDOF _movementCommand = new SixDOF();
        private SixDOF _speedCommand = new SixDOF();

        private double[] _motionCommand;

        /// <summary>
        /// Step speeds are one fifth of the distance or angle, bounded by clamp to this range.
        /// </summary>
        private double _minSpeed = 0.15;
        private double _maxSpeed = 0.3;

        private string _debugText;

        private CBool _moduleClear = new CBool(false);
        private CBool _motionClear = new CBool(true);

        public SimpleNavigation()
        {
            _type = "SimpleNavigation";
            
            addInput(); // STOP Command
            addInput(); // Command Position Input
            addInput(); // Current Position Input
            addInput();
            addInput(); // Motion Clear input
            addInput(); // Execution Input

            addOutput(); // STOP Output
            addOutput(); // Movement output
            addOutput(); // Speed Output
            addOutput(); // Module Clear Output
            addOutput(); // Execution Output
            addOutput(); // Debug Output

            // Processing starts disabled, so nothing is planned until an execution command of 0
            // arrives on input 5.
            _enableProcessing = false;
        }

        /// <summary>
        /// Publishes 2 on output 4 and a cleared movement. Unlike reset, it keeps the queue and
        /// moving flags, so a later start carries on with them.
        /// </summary>
        private void pause()
        {
            _enableProcessing = false;

            _executionCommand.Data = 2;
            _movementCommand.clear();

            lock (_output[4].Lock)
            {
                _output[4].setData(_executionCommand);
            }
            lock (_output[1].Lock)
            {
                _output[1].setData(_movementCommand);
            }
        }

        /// <summary>
        /// Publishes execution state 1, then reset drops every planned step.
        /// </summary>
        private void stop()
        {
            _enableProcessing = false;

            _executionCommand.Data = 1;

            lock (_output[4].Lock)
            {
                _output[4].setData(_executionCommand);
            }

            reset();
        }

        /// <summary>
        /// Drops queued steps and moving flags and publishes a cleared movement; execution state 1
        /// is stored but not published here. Copying _curr into _next makes the next plan start
        /// from the last reported pose.
        /// </summary>
        private void reset()
        {
            _enableProcessing = false;

            _executionCommand.Data = 1;
            _movementCommand.clear();

            lock (_output[1].Lock)
            {
                _output[1].setData(_movementCommand);
            }

            _motionQueue.Clear();

            _movingAngle = false;
            _movingDistance = false;

            _next.copyFrom(_curr);
        }

        private void start()
        {
            _enableProcessing = true;
            _executionCommand.Data = 0;

            lock (_output[4].Lock)
            {
                _output[4].setData(_executionCommand);
            }
        }
        
        /// <summary>
        /// Publishes 1 on output 0 and drops the moving flags; the queue is left intact and
        /// processing stays off until a start.
        /// </summary>
        private void emergencyStop()
        {
            _eStop.Data = 1;
            _enableProcessing = false;

            lock (_output[0].Lock)
            {
                _output[0].setData(_eStop);
            }

            _movingAngle = false;
            _movingDistance = false;
        }

        /// <summary>
        /// Publishes 0 on output 0, then stops and resets. After an emergency stop, the plan is
        /// discarded and processing stays disabled until input 5 sends 0.
        /// </summary>
        private void clearEmergencyStop()
        {
            _eStop.Data = 0;

            lock (_output[0].Lock)
            {
                _output[0].setData(_eStop);
            }

            stop();
            reset();
        }

        /// <summary>
        /// With no step running, it returns true at once. Otherwise input 4 must read true. Without
        /// a position input, that alone ends both steps. With one, a straight move ends only when
        /// _curr is within tolerance of _next on X and Y. A turn is marked done but false is
        /// returned, so the next call returns true; after a turn, the next cycle dequeues the
        /// straight move.
        /// </summary>
        private bool finished()
        {
            if (!_movingAngle && !_movingDistance)
            {
                return true;
            }

            if (readInput(_motionClear, 4, false))
            {
                if ((bool)_motionClear)
                {
                    if (_input[2] == null)
                    {
                        _movingAngle = false;
                        _movingDistance = false;
                        return true;
                    }
                    else
                    {
                        if (_movingDistance)
                        {
                            if ((System.Math.Abs(_curr.X - _next.X) <= _distPrecision && System.Math.Abs(_curr.Y - _next.Y) <= _distPrecision))
                            {
                                _movingDistance = false;
                                return true;
                            }
                        }
                        _movingAngle = false;
                    }
                }
            }
            return false;
        }

        public override void activate()
        {
            _scratch = "";

            // Handled regardless of _enableProcessing. A value of 0 also runs clearEmergencyStop,
            // which resets the plan each time that value is read.
            if (_input[0] != null)
            {
                _data = readInput(0, true);
                if (_data != null)
                {
                    _eStop.Data = ((CVar)_data).ToInt();
                    
                    if(_eStop == 1)
                    {
                        emergencyStop();
                    }
                    
                    if (_eStop == 0)
                    {
                        clearEmergencyStop();
                    }
                }
            }
            // Read after input 0, so an execution command in the same cycle takes effect after any
            // emergency-stop handling.
            if (readInput(_executionCommand, 5, true))
            {
                if (_executionCommand == 1)
                {
                    stop();
                }

                if (_executionCommand == 0)
                {
                    start();
                }

                if (_executionCommand == 2)
                {
                    pause();
                }
            }

            // IF appropriate turn on Navigation Processing

            if (_enableProcessing)
            {
                updateLocation();

                // A false motion-clear reading, or no input 4 at all, replaces the published
                // movement with a cleared one. A step therefore appears on output 1 only in the
                // cycle in which processMotionQueue publishes it.
                if (readInput(_motionClear, 4, true))
                {
                    if (!(bool)_motionClear)
                    {
                        _movementCommand.clear();
                        lock (_output[1].Lock)
                        {
                            _output[1].setData(_movementCommand);
                        }
                    }
                }
                else if(_input[4] == null)
                {
                    _movementCommand.clear(); 
                    lock (_output[1].Lock)
                    {
                        _output[1].setData(_movementCommand);
                    }
                }

                // When the queue is empty, the module reports clear and takes a new waypoint from
                // input 1; otherwise the next queued step is sent.
                if (finished())
                {
                    if (_motionQueue.Count == 0)
                    {
                        _moduleClear.Data = true;
                        lock (_output[3].Lock)
                        {
                            _output[3].setData(_moduleClear);
                        }
                        if (readInput(_newPosition, 1, true))
                        {
                            moveToWayPoint(_newPosition);
                            processMotionQueue();
                        }
                    }
                    else
                    {
                            processMotionQueue();
                    }
                }
                else if (readInput(_motionClear, 4, false))
                {
                    // Mid-step with the clear flag set: if the position on input 2 is at least the
                    // tolerance away from _next in the axis group being moved, the target is
                    // planned again from here. Example: _next X 2.0 and reported X 1.8 during a
                    // straight move give 0.2 ≥ 0.1, so a new turn and move are queued and the
                    // first one is sent.
                    if ((bool)_motionClear)
                    {
                        if (readInput(_newPosition, 2, false))
                        {
                            if (_movingDistance && (System.Math.Abs(_next.X - _newPosition.X) >= _distPrecision || System.Math.Abs(_next.Y - _newPosition.Y) >= _distPrecision))
                            {
                                moveToWayPoint(_next);
                                processMotionQueue();
                            }
                            else if (_movingAngle && System.Math.Abs(_next.Yaw - _newPosition.Yaw) >= _yawPrecision)
                            {
                                moveToWayPoint(_next);
                                processMotionQueue();
                            }
                        }
                    }
                }
                setDebugText(ref _debugText, 5, _scratch);
            }
        }

        /// <summary>
        /// Replaces _curr only when input 2 yields data; otherwise the previous pose is kept.
        /// </summary>
        public void updateLocation()
        {
            if (_input[2] != null)
            {
                _data = readInput(2, true);
                if (_data != null)
                {
                    _curr = (SixDOF)_data;
                }
            }
        }

        /// <summary>
        /// Builds the step queue for one target, discarding any unfinished steps. Example: from (0,
        /// 0) at yaw 0 to (0, 1), Atan2 gives 1.571. That is queued as a turn at 1.571 / 5 = 0.314,
        /// clamped to 0.3, then a move of length 1 at 0.2. A target within tolerance on both axes
        /// queues nothing and leaves output 3 unchanged.
        /// </summary>
        public void moveToWayPoint(SixDOF waypoint)
        {
            if (_enableProcessing && waypoint != null)
            {
                _motionQueue.Clear();

                // _last keeps its own copy of the previous target; without a motion-clear input
                // the robot is taken to be there.
                _last.copyFrom(_next);
                
                if (_input[4] == null)
                {
                    _curr = _last;
                }

                _next.copyFrom(waypoint);

                _dX = _next.X - _curr.X;
                _dY = _next.Y - _curr.Y;

                // Within tolerance no heading is computed, so a target at the current position
                // never causes a turn.
                if (System.Math.Abs(_dX) <= _distPrecision && System.Math.Abs(_dY) <= _distPrecision)
                {
                    _angle = 0;
                }
                else
                {
                    _angle = System.Math.Atan2(_dY, _dX);
                    _angle -= _curr.Yaw;
                }
                // Brings the angle into [-pi, pi]; for example, 4.0 becomes 4.0 - 2pi = -2.28.
                while (System.Math.Abs(_angle) > System.Math.PI)
                {
                    if (_angle > 0) _angle -= 2 * System.Math.PI; else _angle += 2 * System.Math.PI;
                }

                if (System.Math.Abs(_angle) > _yawPrecision)
                {
                    _moduleClear.Data = false;
                    lock (_output[3].Lock)
                    {
                        _output[3].setData(_moduleClear);
                    }
                    
                    // For a negative angle, the quotient is below _minSpeed, so clamp returns
                    // 0.15; the direction stays with the angle in slot 2.
                    _speed = _angle / 5;
                    _speed = clamp(_speed, _minSpeed, _maxSpeed);
                    
                    // The turn is queued before the straight move, so the heading is corrected
                    // first.
                    _motionQueue.Enqueue(new double[] { 0x74, 0, _angle, _speed });
                }

                if (System.Math.Abs(_dX) > _distPrecision || System.Math.Abs(_dY) > _distPrecision)
                {
                    _moduleClear.Data = false;
                    lock (_output[3].Lock)
                    {
                        _output[3].setData(_moduleClear);
                    }
                    
                    _distance = System.Math.Sqrt(_dX * _dX + _dY * _dY);
                    _speed = _distance / 5;
                    _speed = clamp(_speed, _minSpeed, _maxSpeed);
                    
                    _motionQueue.Enqueue(new double[] { 0x64, _distance, 0, _speed});
                }
            }
        }

        /// <summary>
        /// Sends exactly one queued step per call and sets the matching moving flag, which finished
        /// later clears.
        /// </summary>
        private void processMotionQueue()
        {
            if (_enableProcessing)
            {
                if (_motionQueue.Count > 0)
                {
                    _motionCommand = (double[])_motionQueue.Dequeue();
                    if (_motionCommand[0] == 0x64)
                    {
                        _movingDistance = true;

                        _movementCommand.clear();
                        _speedCommand.clear();

                        // Straight moves pass their distance, and their speed, to fromVector
                        // together with the entry's angle, which is 0 for these entries.
                        _movementCommand.fromVector(_motionCommand[1], _motionCommand[2]);
                        _speedCommand.fromVector(_motionCommand[3], _motionCommand[2]);

                        lock (_output[1].Lock)
                        {
                            _output[1].setData(_movementCommand);
                        }
                        lock (_output[2].Lock)
                        {
                            _output[2].setData(_speedCommand);
                        }
                    }
                    else if (_motionCommand[0] == 0x74)
                    {
                        _movingAngle = true;

                        _movementCommand.clear();
                        _speedCommand.clear();

                        _movementCommand.Yaw = _motionCommand[2];
                        _speedCommand.Yaw = _motionCommand[3];

                        lock (_output[1].Lock)
                        {
                            _output[1].setData(_movementCommand);
                        }
                        lock (_output[2].Lock)
                        {
                            _output[2].setData(_speedCommand);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns min for values below it and max for values above it; with the bounds used here,
        /// 0.05 gives 0.15 and 0.4 gives 0.3. It expects min ≤ max.
        /// </summary>
        private double clamp(double value, double min, double max)
        {
            if (value > max)
            {
                return max;
            }
            if (value < min)
            {
                return min;
            }
            return value;
        }

        public override void cleanUp()
        {
            
        }
    }
}
