/*
 * Wraps a single private StringBuilder and exposes only a subset of its members. The fixed-arity
 * AppendFormat overloads let callers with up to three arguments avoid building a params array.
 * None of the append methods return the packer, so calls cannot be chained.
 */
using System.Text;

namespace CyviLix.PSG.Runtime.Utilities.Logging
{
    public sealed class LogPacker
    {
        private readonly StringBuilder _sb = new StringBuilder();

        public int Capacity
        {
            get => _sb.Capacity;
            set => _sb.Capacity = value;
        }

        public char this[int index]
        {
            get => _sb[index];
            set => _sb[index] = value;
        }

        public int Length
        {
            get => _sb.Length;
            // Shortening truncates the text. Lengthening pads it with '\0' characters.
            set => _sb.Length = value;
        }

        public int MaxCapacity => _sb.MaxCapacity;

        public void AppendFormat(string format, object arg0) => _sb.AppendFormat(format, arg0);

        public void AppendFormat(string format, object arg0, object arg1) =>
            _sb.AppendFormat(format, arg0, arg1);

        public void AppendFormat(string format, object arg0, object arg1, object arg2) =>
            _sb.AppendFormat(format, arg0, arg1, arg2);

        public void AppendFormat(string format, params object[] args) => _sb.AppendFormat(format, args);

        public void AppendLine() => _sb.AppendLine();

        public void AppendLine(string value) => _sb.AppendLine(value);

        public void Clear() => _sb.Clear();

        public int EnsureCapacity(int capacity) => _sb.EnsureCapacity(capacity);

        /// <summary>
        /// Compares the two inner StringBuilders rather than the packers themselves.
        /// </summary>
        public bool Equals(LogPacker sb) => _sb.Equals(sb._sb);

        public override string ToString() => _sb.ToString();
    }
}
