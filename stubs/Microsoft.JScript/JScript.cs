// Stand-in for the JScript runtime (Microsoft.JScript), which Debian's Mono lacks and NuGet does not
// serve. Only the members that the compiled script (Script1, NamespaceImports) calls, doing the real
// work: late binding by reflection, JScript's conversions and operators, and an engine that runs the
// script assembly's global scope.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.JScript.Vsa;

namespace Microsoft.JScript
{
    public interface INeedEngine
    {
        VsaEngine GetEngine();
        void SetEngine(VsaEngine engine);
    }

    public class GlobalScope
    {
        public VsaEngine engine;
        public GlobalScope parent;

        public GlobalScope(GlobalScope parent, VsaEngine engine)
        {
            this.parent = parent;
            this.engine = engine;
        }
    }

    public static class Import
    {
        public static void JScriptImport(string name, VsaEngine engine)
        {
            engine.Imports.Add(name);
        }
    }

    public static class Package
    {
        public static void JScriptPackage(string rootName, VsaEngine engine)
        {
            engine.Imports.Add(rootName);
        }
    }

    public static class Convert
    {
        public static object ToObject(object value, VsaEngine engine)
        {
            if (value == null || value is Missing)
                throw new InvalidOperationException("Object required");
            return value;
        }

        public static bool ToBoolean(object value)
        {
            if (value == null || value is Missing || value is DBNull) return false;
            if (value is bool) return (bool)value;
            if (value is string) return ((string)value).Length > 0;
            if (IsNumber(value))
            {
                double d = ToNumber(value);
                return d != 0 && !double.IsNaN(d);
            }
            return true;
        }

        internal static bool IsNumber(object value)
        {
            return value is double || value is int || value is long || value is float || value is decimal
                || value is short || value is byte || value is uint || value is ulong || value is ushort || value is sbyte;
        }

        public static double ToNumber(object value)
        {
            if (value == null || value is DBNull) return 0;
            if (value is Missing) return double.NaN;
            if (value is bool) return (bool)value ? 1 : 0;
            if (IsNumber(value)) return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            string s = value as string ?? ToString(value);
            s = s.Trim();
            if (s.Length == 0) return 0;
            double d;
            // A hexadecimal string such as "0x1A" gives NaN here, because double.TryParse with
            // NumberStyles.Float does not read hex. JScript's ToNumber reads it as a hexadecimal
            // number and gives 26.
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
            if (s == "Infinity" || s == "+Infinity") return double.PositiveInfinity;
            if (s == "-Infinity") return double.NegativeInfinity;
            return double.NaN;
        }

        public static string ToString(object value)
        {
            if (value == null) return "null";
            if (value is Missing) return "undefined";
            if (value is string) return (string)value;
            if (value is bool) return (bool)value ? "true" : "false";
            if (IsNumber(value)) return NumberToString(ToNumber(value));
            return value.ToString();
        }

        static string NumberToString(double d)
        {
            if (double.IsNaN(d)) return "NaN";
            if (double.IsPositiveInfinity(d)) return "Infinity";
            if (double.IsNegativeInfinity(d)) return "-Infinity";
            if (d == Math.Floor(d) && Math.Abs(d) < 1e21) return d.ToString("0", CultureInfo.InvariantCulture);
            // The "R" format writes exponents in .NET style, such as 1E+21 for 1e21 or 1E-07 for
            // 0.0000001. JScript's number-to-string conversion writes these as 1e+21 and 1e-7.
            return d.ToString("R", CultureInfo.InvariantCulture);
        }

        internal static object ToPrimitive(object value)
        {
            if (value == null || value is Missing || value is string || value is bool || IsNumber(value)) return value;
            return ToString(value);
        }
    }

    /// <summary>A member reached by name at run time: method, property or field of obj.</summary>
    public class LateBinding
    {
        public object obj;
        private readonly string name;

        public LateBinding(string name)
        {
            this.name = name;
        }

        public object GetNonMissingValue()
        {
            if (obj is string && name == "length") return ((string)obj).Length;
            Type t = obj.GetType();
            PropertyInfo pi = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            if (pi != null) return pi.GetValue(obj, null);
            FieldInfo fi = t.GetField(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            if (fi != null) return fi.GetValue(obj);
            throw new MissingMemberException(t.FullName, name);
        }

        public object Call(object[] arguments, bool construct, bool brackets, VsaEngine engine)
        {
            // construct and brackets are never read in this stub, so a call made with construct
            // set still invokes a public method named name on obj. Microsoft.JScript uses
            // construct to build a new object, as with the new operator.
            if (name == "toString" && arguments.Length == 0) return Convert.ToString(obj);
            MethodInfo best = null;
            int bestScore = -1;
            foreach (MethodInfo m in obj.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
            {
                if (m.Name != name) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != arguments.Length) continue;
                int score = 0;
                for (int i = 0; i < ps.Length && score >= 0; i++)
                {
                    object a = arguments[i];
                    if (a != null && ps[i].ParameterType == a.GetType()) score += 2;
                    else if (a == null || ps[i].ParameterType.IsInstanceOfType(a)) score += 1;
                    else if (!IsConvertible(ps[i].ParameterType)) score = -1;
                }
                if (score > bestScore) { best = m; bestScore = score; }
            }
            if (best == null) throw new MissingMethodException(obj.GetType().FullName, name);
            ParameterInfo[] parameters = best.GetParameters();
            object[] args = new object[arguments.Length];
            for (int i = 0; i < args.Length; i++)
                args[i] = Coerce(arguments[i], parameters[i].ParameterType);
            return best.Invoke(best.IsStatic ? null : obj, args);
        }

        static bool IsConvertible(Type t)
        {
            return t == typeof(string) || t.IsPrimitive || t == typeof(decimal);
        }

        static object Coerce(object value, Type t)
        {
            if (value == null || t.IsInstanceOfType(value)) return value;
            if (t == typeof(string)) return Convert.ToString(value);
            if (t == typeof(bool)) return Convert.ToBoolean(value);
            return System.Convert.ChangeType(Convert.ToNumber(value), t, CultureInfo.InvariantCulture);
        }
    }

    public class Plus
    {
        public object EvaluatePlus(object v1, object v2)
        {
            return DoOp(v1, v2);
        }

        public static object DoOp(object v1, object v2)
        {
            object p1 = Convert.ToPrimitive(v1), p2 = Convert.ToPrimitive(v2);
            if (p1 is string || p2 is string) return Convert.ToString(p1) + Convert.ToString(p2);
            return Convert.ToNumber(p1) + Convert.ToNumber(p2);
        }
    }

    public class NumericBinary
    {
        private readonly int operatorTok;

        public NumericBinary(int operatorTok)
        {
            this.operatorTok = operatorTok;
        }

        public object EvaluateNumericBinary(object v1, object v2)
        {
            // This stub evaluates only multiplication and throws NotSupportedException for any
            // other token. Microsoft.JScript's NumericBinary also evaluates subtraction, division
            // and remainder.
            if (operatorTok != JSToken.Multiply)
                throw new NotSupportedException("operator " + operatorTok);
            return Convert.ToNumber(v1) * Convert.ToNumber(v2);
        }
    }

    /// <summary>Compares two values the way JScript's relational operators do: -1, 0, 1, or NaN when unordered.</summary>
    public class Relational
    {
        private readonly int operatorTok;

        public Relational(int operatorTok)
        {
            this.operatorTok = operatorTok;
        }

        public double EvaluateRelational(object v1, object v2)
        {
            object p1 = Convert.ToPrimitive(v1), p2 = Convert.ToPrimitive(v2);
            if (p1 is string && p2 is string)
                return Math.Sign(string.CompareOrdinal((string)p1, (string)p2));
            double a = Convert.ToNumber(p1), b = Convert.ToNumber(p2);
            if (double.IsNaN(a) || double.IsNaN(b)) return double.NaN;
            return a < b ? -1 : (a > b ? 1 : 0);
        }
    }

    /// <summary>JScript's loose (==, !=) equality.</summary>
    public class Equality
    {
        private readonly int operatorTok;

        public Equality(int operatorTok)
        {
            this.operatorTok = operatorTok;
        }

        public bool EvaluateEquality(object v1, object v2)
        {
            bool equal = JScriptEquals(v1, v2);
            return operatorTok == JSToken.NotEqual ? !equal : equal;
        }

        static bool JScriptEquals(object v1, object v2)
        {
            bool n1 = v1 == null || v1 is Missing || v1 is DBNull, n2 = v2 == null || v2 is Missing || v2 is DBNull;
            if (n1 || n2) return n1 && n2;
            object p1 = Convert.ToPrimitive(v1), p2 = Convert.ToPrimitive(v2);
            if (p1 is string && p2 is string) return (string)p1 == (string)p2;
            if (!(v1 is string) && !Convert.IsNumber(v1) && !(v1 is bool) && v1.GetType() == v2.GetType())
                return ReferenceEquals(v1, v2) || v1.Equals(v2);
            return Convert.ToNumber(p1) == Convert.ToNumber(p2);
        }
    }

    public class PostOrPrefixOperator
    {
        private readonly int operatorTok;

        public PostOrPrefixOperator(int operatorTok)
        {
            this.operatorTok = operatorTok;
        }

        /// <summary>Leaves the old value, as a number, in v and returns the new one.</summary>
        public object EvaluatePostOrPrefix(ref object v)
        {
            double old = Convert.ToNumber(v);
            v = old;
            return (operatorTok == PostfixIncrement || operatorTok == PrefixIncrement) ? old + 1 : old - 1;
        }

        const int PostfixIncrement = 1, PrefixIncrement = 3;
    }

    static class JSToken
    {
        public const int NotEqual = 54, Multiply = 64;
    }
}

namespace Microsoft.JScript.Vsa
{
    public class VsaEngine
    {
        internal readonly List<string> Imports = new List<string>();
        public readonly GlobalScope globalScope;

        private VsaEngine()
        {
            globalScope = new GlobalScope(null, this);
        }

        /// <summary>
        /// Makes an engine for the script assembly that holds the type, running that assembly's
        /// global scope code: each [CompilerGlobalScope] class, constructed on the engine's scope,
        /// has its parameterless public methods run.
        /// </summary>
        public static VsaEngine CreateEngineWithType(RuntimeTypeHandle type)
        {
            var engine = new VsaEngine();
            Assembly assembly = Type.GetTypeFromHandle(type).Assembly;
            foreach (Type t in assembly.GetTypes().Where(t => t.IsDefined(typeof(CompilerGlobalScopeAttribute), false)))
            {
                object scope = Activator.CreateInstance(t, engine.globalScope);
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    if (m.GetParameters().Length == 0)
                        m.Invoke(scope, null);
            }
            return engine;
        }
    }
}
