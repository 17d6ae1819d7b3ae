// The System.Index type of later .NET versions, which .NET Framework 4.8 lacks: the compiler needs it
// for the from-end index (^1) on arrays.
namespace System
{
    internal readonly struct Index
    {
        private readonly int _value;

        public Index(int value, bool fromEnd = false) => _value = fromEnd ? ~value : value;

        public int GetOffset(int length) => _value < 0 ? length + _value + 1 : _value;
    }
}
