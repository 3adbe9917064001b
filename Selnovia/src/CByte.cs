namespace Selnovia {
using System;

// This class implements the basic Vex 'char' type.  It standardizes the store/retrieve methods for this type
// so that you can just use values as if the type were more primitive without having to worry about conversions.
public class CByte : CVar {
        byte data;

        public CByte() {
                this.data = 0; //always inits to 0
        }

        public CByte(double d) {
                // Casting a double to byte truncates toward zero, so 3.9 becomes 3; values outside
                // 0..255 or NaN give an unspecified result here unless the build checks for
                // overflow.
                this.data =(byte) d;
        }

        public CByte(CDouble d) {
                this.data = (byte) d.Data;
        }

        public CByte(float d) {
                this.data =(byte) d;
        }

        public CByte(CFloat d) {
                this.data = (byte) d.Data;
        }

        public CByte(int d) {
                // Outside a checked context this keeps only the low 8 bits, so 256 becomes 0 and
                // -1 becomes 255.
                this.data =(byte) d;
        }

        public CByte(CInt d) {
                this.data = (byte) d.Data;
        }

        public CByte(bool b) {
                // A bool is stored as 1 or 0, matching ToBool, which treats any nonzero byte as
                // true.
                this.data =(byte) (b ? 1 : 0);
        }

        public CByte(CBool b) {
                this.data = (byte) (b.Data ? 1 : 0);
        }

        public CByte(byte b) {
                this.data = b;
        }

        public CByte(CByte b) {
                this.data = b.Data;
        }

        public byte Data {
                get {
                 return this.data;
                }

                set {
                 this.data = value;
                }
        }

        // these conversion routines usre the C# explicit conversion    

        public override int ToInt() {
                return this.data;
        }

        public override double ToDouble() {
                return this.data;
        }

        public override float ToFloat() {
                return this.data;
        }

        public override byte ToByte() {
                return this.data;
        }

        public override bool ToBool() {
                // Any nonzero value reads as true, so a byte built from 2 converts back to true
                // and not to 2.
                return this.data != 0;
        }

        public override String ToString() {
                return ""+this.data;
        }

        /* conversions operators */

        public static implicit operator CByte(double d) {
                // Because conversions from double, float and int are implicit, assigning an
                // out-of-range number to a CByte wraps or truncates silently with no cast visible
                // at the call site.
                return new CByte(d);
        }

        public static implicit operator CByte(CDouble d) {
                return new CByte(d);
        }

        public static implicit operator CByte(float d) {
                return new CByte(d);
        }

        public static implicit operator CByte(CFloat d) {
                return new CByte(d);
        }

        public static implicit operator CByte(CInt i) {
                return new CByte(i);
        }

        public static implicit operator CByte(int i) {
                return new CByte(i);
        }

        /// <summary>
        /// Every byte value fits exactly in double and int, so these outgoing conversions never
        /// lose information.
        /// </summary>
        public static implicit operator double(CByte d) {
                return d.Data;
        }

        public static implicit operator int(CByte d) {
                return d.Data;
        }

        public static implicit operator CByte(bool b) {
                return new CByte(b);
        }

        public static implicit operator CByte(CBool b) {
                return new CByte(b);
        }

        public static implicit operator bool(CByte d) {
                return d.Data != 0;
        }

        public static implicit operator CByte(byte b) {
                return new CByte(b);
        }

        public static implicit operator byte(CByte d) {
                return d.Data;
        }

        /* comparison operators */

        // we really don't need all the conversion operators above, because we just need this one
        // using the conversion operator above, we can convert long (and chars or ints) to CByte and reach this
        // can't do a comparison between two messages, but at least we can validate their bound values
        public static bool operator == (CByte b1, byte b2) {
                // C# requires == and != to be declared together, so any change to one must be
                // matched in the other. Comparing against a CByte right-hand operand goes through
                // the implicit byte conversion, and a null left operand throws here.
                return b1.data == b2;
        }

        // same comment here
        public static bool operator != (CByte b1, byte b2) {
                return b1.data != b2;
        }
}

}
