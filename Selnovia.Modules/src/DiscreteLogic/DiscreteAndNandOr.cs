/*
 * Four-input boolean gates. Each activate reads inputs 0 to 3 in order, skipping unconnected slots
 * and null data, converts each value with CVar.ToBool, folds the values into a reused CBool and
 * publishes it on output 0 under that slot's Lock. The loops stop once the result is settled, so
 * later inputs are not read on that activation.
 */
using System;
using Selnovia;

namespace Selnovia.Modules
{
    namespace DiscreteLogic
    {
        public class DiscreteAND : SlotModule
        {
            CBool _result = (CBool)false;
            bool _readData;
            String _debugText;

            public DiscreteAND()
            {
                _type = "DiscreteAND";
                addInput();
                addInput();
                addInput();
                addInput();
                addOutput();
                // The second output matches the index 1 passed to setDebugText.
                addOutput();
            }
            public override void activate()
            {
                _result.Data = true;
                _readData = false;
                int i;
                // The loop ends after the first false input. With inputs true, false, true, only
                // inputs 0 and 1 are read.
                for (i = 0; i < 4 && _result.Data; i++)
                {
                    if (_input[i] != null)
                    {
                        _data = readInput(i);
                        if (_data != null)
                        {
                            _readData = true;
                            _result.Data &= (_data as CVar).ToBool();
                        }
                    }
                }
                // _readData makes the gate output false when no input gave data, rather than a
                // vacuous true.
                _result.Data = _result.Data && _readData;
                lock (_output[0].Lock) { _output[0].setData(_result); }
                setDebugText(ref _debugText, 1, "");
            }
            public override void cleanUp()
            {

            }
        }
        public class DiscreteNAND : SlotModule
        {
            CBool _result = new CBool(false);
            bool _readData;
            String _debugText;

            public DiscreteNAND()
            {
                _type = "DiscreteNAND";
                addInput();
                addInput();
                addInput();
                addInput();
                addOutput();
                addOutput();
            }
            public override void activate()
            {
                _result.Data = true;
                _readData = false;
                int i;
                for (i = 0; i < 4 && _result.Data; i++)
                {
                    if (_input[i] != null)
                    {
                        _data = readInput(i);
                        if (_data != null)
                        {
                            _readData = true;
                            _result.Data &= (_data as CVar).ToBool();
                        }
                    }
                }
                // Negates the same guarded AND, so a NAND with no data outputs true.
                _result.Data = !(_result.Data && _readData);
                lock (_output[0].Lock) { _output[0].setData(_result); }
                setDebugText(ref _debugText, 1, "");
            }
            public override void cleanUp()
            {

            }

        }
        public class DiscreteOR : SlotModule
        {
            CBool _result = new CBool(false);
            String _debugText;

            public DiscreteOR()
            {
                _type = "DiscreteOR";
                addInput();
                addInput();
                addInput();
                addInput();
                addOutput();
                addOutput();

            }
            public override void activate()
            {
                _result.Data = false;// start with false, since OR is false till one is true
                int i;
                // OR needs no data guard: with nothing read it stays false. Reading stops at the
                // first true input.
                for (i = 0; i < 4 && !_result.Data; i++)
                {
                    if (_input[i] != null)
                    {
                        _data = readInput(i);
                        if (_data != null)
                        {
                            _result.Data |= (_data as CVar).ToBool();
                        }
                    }
                }
                lock (_output[0].Lock) { _output[0].setData(_result); }
                setDebugText(ref _debugText, 1, "");
            }
            public override void cleanUp()
            {

            }
        }
    }
}
