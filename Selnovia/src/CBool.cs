namespace Selnovia {
using System;

// This class implements the basic Vex 'bool' type.  It standardizes the store/retrieve methods for this type
// so that you can just use values as if the type were more primitive without having to worry about conversions.
public class CBool : CVar {
        bool data;

        public CBool() {
                this.data = false; //always inits to 0
        }

        public CBool(double d) {
                // Only exact zero gives false; 0.0001 and NaN both give true, because NaN != 0
                // holds.
                this.data = d != 0;
        }

        public CBool(CDouble d) {
                this.data = d.Data != 0;
        }

        public CBool(float d) {
                this.data = d != 0;
        }

        public CBool(CFloat d) {
                this.data = d.Data != 0;
        }

        /// <summary>
        /// Any nonzero int, including negatives, gives true.
        /// </summary>
        public CBool(int i) {
                this.data = i != 0;
        }

        public CBool(CInt i) {
                this.data = i.Data != 0;
        }

        public CBool(bool b) {
                this.data = b;
        }

        public CBool(CBool b) {
                this.data = b.Data;
        }

        public CBool(byte b) {
                this.data = b != 0;
        }

        public CBool(CByte b) {
                this.data = b.Data != 0;
        }


        public bool Data {
                get {
                 return this.data;
                }

                set {
                 this.data = value;
                }
        }

        // these conversion routines usre the C# explicit conversion    

        public override int ToInt() {
                // True always converts to 1 and false to 0, whatever number the value was built
                // from, so the conversion does not round-trip: CBool(5) gives back 1.
                return this.data ? 1 : 0;
        }

        public override double ToDouble() {
                return this.data ? 1 : 0;
        }

        public override float ToFloat() {
                return this.data ? 1 : 0;
        }

        public override byte ToByte() {
                return (byte) (this.data ? 1 : 0);
        }

        public override bool ToBool() {
                return this.data;
        }

        public override String ToString() {
                return ""+this.data;
        }

        /* conversions operators */

        public static implicit operator CBool(double d) {
                // These implicit conversions let any number be assigned straight to a CBool, with
                // nonzero meaning true.
                return new CBool(d);
        }

        public static implicit operator CBool(CDouble d) {
                return new CBool(d);
        }

        public static implicit operator CBool(float d) {
                return new CBool(d);
        }

        public static implicit operator CBool(CFloat d) {
                return new CBool(d);
        }

        public static implicit operator CBool(CInt i) {
                return new CBool(i);
        }

        public static implicit operator CBool(int i) {
                return new CBool(i);
        }

        public static implicit operator double(CBool d) {
                return d.Data ? 1 : 0;
        }

        public static implicit operator int(CBool d) {
                return d.Data ? 1 : 0;
        }

        public static implicit operator CBool(bool b) {
                return new CBool(b);
        }

        public static implicit operator bool(CBool d) {
                return d.Data;
        }

        public static implicit operator CBool(byte b) {
                return new CBool(b);
        }

        public static implicit operator CBool(CByte b) {
                return new CBool(b);
        }

        public static implicit operator byte(CBool d) {
                return (byte) (d.Data ? 1 : 0);
        }

        /* comparison operators */

        // we really don't need all the conversion operators above, because we just need this one
        // using the conversion operator above, we can convert long (and chars or ints) to CBool and reach this
        // can't do a comparison between two messages, but at least we can validate their bound values
        public static bool operator == (CBool b1, bool b2) {
                // == and != must be declared as a pair. The left operand must not be null, because
                // the field is read directly.
                return b1.data == b2;
        }

        // same comment here
        public static bool operator != (CBool b1, bool b2) {
                return b1.data != b2;
        }
}

}
