// Stand-in for the java.lang part of the Java runtime the core libraries were compiled against:
// boxed numbers and booleans, the exception root (deriving from System.Exception), Iterable and
// the base of Java-style enums.
namespace java.lang
{
    public interface Iterable
    {
        java.util.Iterator iterator();
    }

    /// <summary>
    /// Base of the Java-style enums (constants as static fields): name, ordinal, all constants.
    /// </summary>
    public abstract class Enum
    {
        private readonly string _name;
        private readonly int _ordinal;

        protected Enum(string name, int ordinal)
        {
            _name = name;
            _ordinal = ordinal;
        }

        public string name() => _name;
        public int ordinal() => _ordinal;
        public override string ToString() => _name;

        /// <summary>All constants of an enum type (its public static fields of that type), by ordinal.</summary>
        public static T[] values<T>() where T : Enum
        {
            var list = new System.Collections.Generic.List<T>();
            foreach (var field in typeof(T).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            {
                if (field.GetValue(null) is T value && !list.Contains(value))
                {
                    list.Add(value);
                }
            }
            list.Sort((a, b) => a._ordinal.CompareTo(b._ordinal));
            return list.ToArray();
        }
    }

    public class Exception : System.Exception
    {
        public Exception(string message) : base(message) { }
        public Exception(string message, System.Exception cause) : base(message, cause) { }
        public Exception(System.Exception cause) : base(cause?.Message, cause) { }
    }

    /// <summary>Boxed int.</summary>
    public sealed class Integer
    {
        private readonly int value;
        public Integer(int value) { this.value = value; }
        public static Integer valueOf(int value) => new Integer(value);
        public int intValue() => value;
        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>Boxed long.</summary>
    public sealed class Long
    {
        private readonly long value;
        public Long(long value) { this.value = value; }
        public static Long valueOf(long value) => new Long(value);
        public long longValue() => value;
        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>Boxed bool.</summary>
    public sealed class Boolean
    {
        private readonly bool value;
        public static readonly Boolean TRUE = new Boolean(true);
        public static readonly Boolean FALSE = new Boolean(false);
        public Boolean(bool value) { this.value = value; }
        public static Boolean valueOf(bool value) => value ? TRUE : FALSE;
        public bool booleanValue() => value;
        public override string ToString() => value ? "true" : "false";
    }
}
