/*
 * Carries one value between modules with a counter that setData bumps under the slot's lock;
 * readers keep the last Timestamp they saw and ask hasNewData whether a newer value has arrived.
 */
namespace Selnovia
{
    public class SlotData
    {
        //constructor
        public SlotData()
        {
            this._thisLock = new object();
            this._data = null;
            this._connected = false;
        }


        //properties
        public object Lock
        {
            get { return _thisLock; }
        }

        public long Timestamp
        {
            get { return this._timeStamp; }
            set { _timeStamp = value; }
        }

        public object Data
        {
            get { return _data; } 
            set { _data = value; }
        }

        public bool IsConnected
        {
            get { return _connected; } 
            set { _connected = value; }
        }


        //methods
        public void setData(object newData)
        {   
            lock(_thisLock) 
			{
                _data = newData;
                // Counts up by one per set: a reader that stored 3 sees hasNewData(3) true once
                // another setData makes it 4.
                _timeStamp++;
			}
		}
        public bool hasNewData(long time)
        {
            return (_timeStamp > time);
        }

        //private properties
        private object _thisLock;
        private object _data;
        private bool _connected;
        private long _timeStamp;
    }
}
