using System;
using System.Collections.Generic;

namespace Selnovia.Modules.Localization {
    public abstract class Localization2D : SlotModule {
        public abstract void writeGlobalInput(SixDOF pos, SixDOF prob);
        public abstract void writeLocalInput(SixDOF pos, SixDOF dPos, SixDOF prob);
    }

    public class DeadReckoning : Localization2D { 
        private List<SixDOF> _globalInputPos;
        private List<SixDOF> _localInputPos;
        private SixDOF _pos = new SixDOF();
        private SixDOF _prob = new SixDOF();
        private SixDOF _currPos = new SixDOF();
        private SixDOF _currProb = new SixDOF();
        private SixDOF _prevPos = new SixDOF();
        private SixDOF _prevProb = new SixDOF();

        private string _debugText;
        private SixDOF _temp;
        private double _distance;
        private int j;
    

		public DeadReckoning() {
			// Set the filter type. Leave this line alone! You can rename the filter 
			// class, but not this type!
			_type = "2D_DeadReckoning";
			// Seventeen inputs: slot 0, then four global position and probability pairs in slots 1
			// to 8, then four local delta and probability pairs in slots 9 to 16.
			addInputs(4 * 4 + 1);
            addOutputs(4);
            addOutput(); // output for checking for overflows
            _globalInputPos = new List<SixDOF>();
            _localInputPos = new List<SixDOF>();
		}

		/// <summary>Called by the filter processing pipeline on every cycle.</summary>
		public override void activate() {

			if (_input[0] != null) {
				_data = readInput(0, true);
			}

            for ( int i = 0; i < 4; i++ ) {
                if ( readInput(_pos, i * 2 + 1, true) ) {
                    if ( !readInput(_prob, i * 2 + 2, true) ) {
                        // When a position arrives without its probability, the probability
                        // defaults to 100 in every component.
                        _prob.set( 100.0, 100.0, 100.0, 100.0, 100.0, 100.0 );
                    }
                    // _pos and _prob are refilled on every read, so writeGlobalInput queues a copy.
                    writeGlobalInput( _pos, _prob );
                }
            }
            for ( int i = 0; i < 4; i++ ) {
                // Local pairs start after the eight global slots: i = 0 reads slots 9 and 10, i =
                // 3 reads 15 and 16.
                j = i * 2 + 1 + 8;
                if ( readInput(_pos, j, true) ) {
                    if ( !readInput(_prob, j + 1, true) ) {
                        _prob.set( 100.0, 100.0, 100.0, 100.0, 100.0, 100.0 );
                    }
                    // Each odometer delta is applied to the current estimate, which is not updated
                    // between the four reads, so they are not chained.
                    writeLocalInput( _currPos, _pos, _prob );
                }
            }

            // Localization must run after both queues are filled in this cycle, since it consumes
            // and then clears them.
            DR2Dlocalize();

            // Both locks of a pair are held so the position and its probability are published
            // together.
            lock (_output[0].Lock) {
                lock (_output[1].Lock) {
		            _output[0].setData( _currPos );
		            _output[1].setData( _currProb ); // overflow checking probabilities
                }
            }
            lock (_output[2].Lock) {
                lock (_output[3].Lock){
                    _output[2].setData( _prevPos );
                    _output[3].setData( _prevProb ); 
                }
            }

			setDebugText(ref _debugText, 4, "");
		}

		/// <summary>Called by the filter processing pipeline before termination to allow for any cleanup.</summary>
		public override void cleanUp() {
		}

        /**
         *  @param pos global position
         *  @param prob probabilities associated with the position (we don't use this value)
         * 
         *  This function queues a global position reading for the next localization step.
         */
        public override void writeGlobalInput(SixDOF pos, SixDOF prob) {
            _globalInputPos.Add( new SixDOF(pos) );
        }
        /**
         * @param pos previous position
         * @param dPos delta position vector calculated by the odometer
         * @param prob probabilities associated with the position (we don't use this value)
         */
        public override void writeLocalInput(SixDOF pos, SixDOF dPos, SixDOF prob) {
            _temp = new SixDOF();
            _temp.Yaw = pos.Yaw + dPos.Yaw;
            // Distance travelled is the length of the planar delta; its direction comes from the
            // new yaw, not from the delta itself.
            _distance = Math.Sqrt( dPos.X * dPos.X + dPos.Y * dPos.Y );
            // Both axes take the sign of the delta's forward (X) component, so a delta of (-3, 4) at
            // yaw 0 moves by -5 in X and 0 in Y.
            _temp.X = pos.X + Math.Cos( _temp.Yaw ) * _distance * Math.Sign( dPos.X );
            _temp.Y = pos.Y + Math.Sin( _temp.Yaw ) * _distance * Math.Sign( dPos.X );
            // A single 2π wrap keeps yaw in [-π, π] only when pos.Yaw + dPos.Yaw lies within (-3π,
            // 3π); e.g. 3.5 becomes about -2.78.
            if ( Math.Abs(_temp.Yaw) > Math.PI ) {
                if ( _temp.Yaw > 0.0 ) {
                    _temp.Yaw -= Math.PI * 2.0;
                } else {
                    _temp.Yaw += Math.PI * 2.0;
                }
            }
            _localInputPos.Add( _temp );
        }
        /**
         *  Dead reckoning localization: the current position becomes the previous position,
         *  and the new current position is taken from the first queued local (odometer based)
         *  position, or from the first queued global position if one is present.
         *  Both queues are cleared afterwards.
         */
        public void DR2Dlocalize() {
            // This assigns a reference, so the previous position is the same object that was
            // current, not a copy.
            _prevPos = _currPos;
            if (_localInputPos.Count > 0) {
                _currPos = _localInputPos[0];
            }
            // Checked after the local queue so a global reading overrides odometry; with both
            // queues empty the position is left unchanged.
            if (_globalInputPos.Count > 0) {
                // global positions take precedence over local positions
                _currPos = _globalInputPos[0]; 
            }
            // Only the first entry of each queue is used, and the rest are discarded here each
            // cycle.
            _globalInputPos.Clear();
            _localInputPos.Clear();
        }
    }
}
