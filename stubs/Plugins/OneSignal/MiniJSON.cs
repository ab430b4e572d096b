// Stands in for the MiniJSON copy shipped with the OneSignal SDK (namespace OneSignalPush.MiniJSON): Json.Serialize,
// a small JSON writer for dictionaries, lists, strings, numbers, booleans and null.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace OneSignalPush.MiniJSON
{
    public static class Json
    {
        /// <summary>
        /// Writes the value as JSON: IDictionary as an object (keys as strings), other enumerables as arrays,
        /// numbers in the invariant culture, anything else as its string.
        /// </summary>
        public static string Serialize(object obj)
        {
            var builder = new StringBuilder();
            Write(builder, obj);
            return builder.ToString();
        }

        private static void Write(StringBuilder builder, object value)
        {
            switch (value)
            {
                case null:
                    builder.Append("null");
                    break;
                case string text:
                    WriteString(builder, text);
                    break;
                case bool flag:
                    builder.Append(flag ? "true" : "false");
                    break;
                case char character:
                    WriteString(builder, character.ToString());
                    break;
                case IDictionary dictionary:
                    builder.Append('{');
                    var first = true;
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        if (!first) builder.Append(',');
                        first = false;
                        WriteString(builder, Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                        builder.Append(':');
                        Write(builder, entry.Value);
                    }
                    builder.Append('}');
                    break;
                // Any IEnumerable is written as an array here, whereas MiniJSON treats only IList
                // that way and writes other enumerables as the string of their ToString().
                case IEnumerable list:
                    builder.Append('[');
                    var firstItem = true;
                    foreach (var item in list)
                    {
                        if (!firstItem) builder.Append(',');
                        firstItem = false;
                        Write(builder, item);
                    }
                    builder.Append(']');
                    break;
                case float single:
                    // NaN and infinity become null here, as in WriteNumber; MiniJSON writes them
                    // with ToString("R"), giving the non-JSON text NaN or Infinity.
                    if (float.IsNaN(single) || float.IsInfinity(single)) builder.Append("null");
                    else builder.Append(single.ToString("R", CultureInfo.InvariantCulture));
                    break;
                case double number:
                    WriteNumber(builder, number);
                    break;
                case Enum enumValue:
                    WriteString(builder, enumValue.ToString());
                    break;
                case IConvertible convertible when IsNumber(value):
                    builder.Append(convertible.ToString(CultureInfo.InvariantCulture));
                    break;
                default:
                    WriteString(builder, Convert.ToString(value, CultureInfo.InvariantCulture));
                    break;
            }
        }

        // JSON has no NaN or infinity; they are written as null.
        private static void WriteNumber(StringBuilder builder, double number)
        {
            if (double.IsNaN(number) || double.IsInfinity(number)) builder.Append("null");
            else builder.Append(number.ToString("R", CultureInfo.InvariantCulture));
        }

        private static bool IsNumber(object value)
        {
            return value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint
                || value is long || value is ulong || value is decimal;
        }

        private static void WriteString(StringBuilder builder, string text)
        {
            builder.Append('"');
            foreach (var c in text)
            {
                switch (c)
                {
                    case '"':
                        builder.Append("\\\"");
                        break;
                    case '\\':
                        builder.Append("\\\\");
                        break;
                    case '\b':
                        builder.Append("\\b");
                        break;
                    case '\f':
                        builder.Append("\\f");
                        break;
                    case '\n':
                        builder.Append("\\n");
                        break;
                    case '\r':
                        builder.Append("\\r");
                        break;
                    case '\t':
                        builder.Append("\\t");
                        break;
                    default:
                        if (c < ' ') builder.Append("\\u").Append(((int)c).ToString("x4"));
                        else builder.Append(c);
                        break;
                }
            }
            builder.Append('"');
        }
    }
}
