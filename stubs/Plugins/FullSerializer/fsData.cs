// Stand-in for FullSerializer's fsData and fsResult (the core the project's direct converters build on).
using System;
using System.Collections.Generic;

namespace FullSerializer
{
    public enum fsDataType { Array, Object, Double, Int64, Boolean, String, Null }

    public sealed class fsData
    {
        object _value;

        public fsData() { _value = null; }
        public fsData(bool boolean) { _value = boolean; }
        public fsData(double f) { _value = f; }
        public fsData(long i) { _value = i; }
        public fsData(string str) { _value = str; }
        public fsData(Dictionary<string, fsData> dict) { _value = dict; }
        public fsData(List<fsData> list) { _value = list; }

        public static readonly fsData Null = new fsData();
        public static readonly fsData True = new fsData(true);
        public static readonly fsData False = new fsData(false);

        /// <summary>
        /// Keys here always compare ordinally, so case matters, whereas FullSerializer picks the
        /// comparer from fsGlobalConfig.IsCaseSensitive.
        /// </summary>
        public static fsData CreateDictionary() { return new fsData(new Dictionary<string, fsData>(StringComparer.Ordinal)); }
        public static fsData CreateList() { return new fsData(new List<fsData>()); }

        public fsDataType Type
        {
            get
            {
                if (_value == null) return fsDataType.Null;
                if (_value is double) return fsDataType.Double;
                if (_value is long) return fsDataType.Int64;
                if (_value is bool) return fsDataType.Boolean;
                if (_value is string) return fsDataType.String;
                if (_value is Dictionary<string, fsData>) return fsDataType.Object;
                return fsDataType.Array;
            }
        }

        public bool IsNull { get { return _value == null; } }
        public bool IsDouble { get { return _value is double; } }
        public bool IsInt64 { get { return _value is long; } }
        public bool IsBool { get { return _value is bool; } }
        public bool IsString { get { return _value is string; } }
        public bool IsDictionary { get { return _value is Dictionary<string, fsData>; } }
        public bool IsList { get { return _value is List<fsData>; } }

        public double AsDouble { get { return Cast<double>(); } }
        public long AsInt64 { get { return Cast<long>(); } }
        public bool AsBool { get { return Cast<bool>(); } }
        public string AsString { get { return Cast<string>(); } }
        public Dictionary<string, fsData> AsDictionary { get { return Cast<Dictionary<string, fsData>>(); } }
        public List<fsData> AsList { get { return Cast<List<fsData>>(); } }

        T Cast<T>()
        {
            if (_value is T) return (T)_value;
            throw new InvalidCastException("Unable to cast <" + this + "> (with type = " + Type + ") to type " + typeof(T));
        }

        public override string ToString()
        {
            // A dictionary or list prints here as its .NET type name, not as the compact JSON that
            // FullSerializer prints, so the messages built by Cast and by the converters' type
            // checks show none of its content.
            return _value == null ? "null" : _value.ToString();
        }
    }

    public struct fsResult
    {
        static readonly string[] EmptyStringArray = new string[0];

        bool _success;
        List<string> _messages;

        public static readonly fsResult Success = new fsResult { _success = true };

        public static fsResult Warn(string warning)
        {
            return new fsResult { _success = true, _messages = new List<string> { warning } };
        }

        public static fsResult Fail(string warning)
        {
            return new fsResult { _success = false, _messages = new List<string> { warning } };
        }

        public void AddMessage(string message)
        {
            if (_messages == null) _messages = new List<string>();
            _messages.Add(message);
        }

        public fsResult Merge(fsResult other)
        {
            _success = _success && other._success;
            if (other._messages != null)
            {
                if (_messages == null) _messages = new List<string>(other._messages);
                else _messages.AddRange(other._messages);
            }
            return this;
        }

        public static fsResult operator +(fsResult a, fsResult b)
        {
            return a.Merge(b);
        }

        public bool Failed { get { return !_success; } }
        public bool Succeeded { get { return _success; } }
        public bool HasWarnings { get { return _messages != null && _messages.Count > 0; } }

        public IEnumerable<string> RawMessages
        {
            get { return _messages ?? (IEnumerable<string>)EmptyStringArray; }
        }

        public string FormattedMessages
        {
            get { return string.Join(",\n", RawMessages); }
        }

        public fsResult AssertSuccess()
        {
            if (Failed) throw new Exception(FormattedMessages);
            return this;
        }
    }
}
