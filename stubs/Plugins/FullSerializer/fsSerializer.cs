// Stand-in for FullSerializer's fsSerializer, fsBaseConverter and fsDirectConverter (the core the project's direct converters use).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace FullSerializer
{
    public abstract class fsBaseConverter
    {
        public fsSerializer Serializer;

        public virtual object CreateInstance(fsData data, Type storageType)
        {
            return Activator.CreateInstance(storageType, true);
        }

        public virtual bool RequestCycleSupport(Type storageType) { return false; }

        public virtual bool RequestInheritanceSupport(Type storageType) { return false; }

        public abstract fsResult TrySerialize(object instance, out fsData serialized, Type storageType);

        public abstract fsResult TryDeserialize(fsData data, ref object instance, Type storageType);

        protected fsResult FailExpectedType(fsData data, params fsDataType[] types)
        {
            return fsResult.Fail(GetType().Name + " expected one of " + string.Join(", ", types.Select(t => t.ToString()).ToArray())
                + " but got " + data.Type + " in " + data);
        }

        protected fsResult CheckType(fsData data, fsDataType type)
        {
            if (data.Type != type) return fsResult.Fail(GetType().Name + " expected " + type + " but got " + data.Type + " in " + data);
            return fsResult.Success;
        }

        protected fsResult CheckKey(Dictionary<string, fsData> data, string key, out fsData subitem)
        {
            if (!data.TryGetValue(key, out subitem)) return fsResult.Fail(GetType().Name + " requires a <" + key + "> key in the data");
            return fsResult.Success;
        }

        protected fsResult SerializeMember<T>(Dictionary<string, fsData> data, string name, T value)
        {
            fsData memberData;
            fsResult result = SerializerOrDefault.TrySerialize(typeof(T), value, out memberData);
            if (result.Succeeded) data[name] = memberData;
            return result;
        }

        protected fsResult DeserializeMember<T>(Dictionary<string, fsData> data, string name, out T value)
        {
            fsData memberData;
            if (!data.TryGetValue(name, out memberData))
            {
                value = default(T);
                return fsResult.Fail("Unable to find member \"" + name + "\"");
            }
            object storage = null;
            fsResult result = SerializerOrDefault.TryDeserialize(memberData, typeof(T), ref storage);
            value = storage is T ? (T)storage : default(T);
            return result;
        }

        fsSerializer SerializerOrDefault
        {
            // When Serializer is unset, a new fsSerializer is made here and kept, whereas
            // FullSerializer uses the field as it stands.
            get { return Serializer ?? (Serializer = new fsSerializer()); }
        }
    }

    public abstract class fsDirectConverter : fsBaseConverter
    {
        public abstract Type ModelType { get; }
    }

    public abstract class fsDirectConverter<TModel> : fsDirectConverter
    {
        public override Type ModelType { get { return typeof(TModel); } }

        public sealed override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            var serializedDictionary = new Dictionary<string, fsData>();
            fsResult result = DoSerialize((TModel)instance, serializedDictionary);
            serialized = new fsData(serializedDictionary);
            return result;
        }

        public sealed override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            fsResult result = fsResult.Success;
            if ((result += CheckType(data, fsDataType.Object)).Failed) return result;
            TModel obj = (TModel)instance;
            result += DoDeserialize(data.AsDictionary, ref obj);
            instance = obj;
            return result;
        }

        protected abstract fsResult DoSerialize(TModel model, Dictionary<string, fsData> serialized);

        protected abstract fsResult DoDeserialize(Dictionary<string, fsData> data, ref TModel model);
    }

    // Primitives, strings and enums (by name) as themselves, arrays and lists as lists, types with a
    // direct converter through it, other types by their public fields and read/write properties.
    public class fsSerializer
    {
        static Dictionary<Type, Type> s_DirectConverterTypes;
        readonly Dictionary<Type, fsDirectConverter> m_Converters = new Dictionary<Type, fsDirectConverter>();

        public fsResult TrySerialize<T>(T instance, out fsData data)
        {
            return TrySerialize(typeof(T), instance, out data);
        }

        public fsResult TryDeserialize<T>(fsData data, ref T instance)
        {
            object storage = instance;
            fsResult result = TryDeserialize(data, typeof(T), ref storage);
            if (result.Succeeded) instance = (T)storage;
            return result;
        }

        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            // No $type, $id or $ref entries are ever written or read in this stub, and
            // RequestCycleSupport and RequestInheritanceSupport are never consulted, unlike
            // FullSerializer, which adds such entries for inheritance and cycles.
            if (instance == null) { data = fsData.Null; return fsResult.Success; }
            Type type = instance.GetType();
            fsDirectConverter converter = GetConverter(type);
            if (converter != null) return converter.TrySerialize(instance, out data, storageType);
            if (instance is bool) { data = new fsData((bool)instance); return fsResult.Success; }
            if (instance is string || instance is char) { data = new fsData(instance.ToString()); return fsResult.Success; }
            if (type.IsEnum) { data = new fsData(instance.ToString()); return fsResult.Success; }
            if (instance is float || instance is double || instance is decimal)
            {
                data = new fsData(Convert.ToDouble(instance, CultureInfo.InvariantCulture));
                return fsResult.Success;
            }
            if (type.IsPrimitive) { data = new fsData(Convert.ToInt64(instance, CultureInfo.InvariantCulture)); return fsResult.Success; }

            fsResult result = fsResult.Success;
            // Only an IList is treated as a list here, so a dictionary falls through to the member
            // walk below. That walk finds no public read/write members on a Dictionary<string, T>,
            // so the dictionary comes out as an empty object, unlike FullSerializer, which writes
            // its entries.
            IList list = instance as IList;
            if (list != null)
            {
                Type element = ElementType(type);
                var items = new List<fsData>();
                foreach (object item in list)
                {
                    fsData itemData;
                    result += TrySerialize(element, item, out itemData);
                    items.Add(itemData);
                }
                data = new fsData(items);
                return result;
            }

            var dict = new Dictionary<string, fsData>();
            foreach (MemberInfo member in Members(type))
            {
                fsData memberData;
                FieldInfo field = member as FieldInfo;
                object value = field != null ? field.GetValue(instance) : ((PropertyInfo)member).GetValue(instance, null);
                result += TrySerialize(field != null ? field.FieldType : ((PropertyInfo)member).PropertyType, value, out memberData);
                dict[member.Name] = memberData;
            }
            data = new fsData(dict);
            return result;
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            if (data.IsNull)
            {
                result = storageType.IsValueType ? Activator.CreateInstance(storageType) : null;
                return fsResult.Success;
            }
            fsDirectConverter converter = GetConverter(storageType);
            if (converter != null)
            {
                if (result == null) result = converter.CreateInstance(data, storageType);
                return converter.TryDeserialize(data, ref result, storageType);
            }
            try
            {
                if (storageType == typeof(string)) { result = data.AsString; return fsResult.Success; }
                if (storageType == typeof(char)) { result = data.AsString[0]; return fsResult.Success; }
                if (storageType == typeof(bool)) { result = data.AsBool; return fsResult.Success; }
                if (storageType.IsEnum) { result = Enum.Parse(storageType, data.AsString); return fsResult.Success; }
                if (storageType.IsPrimitive || storageType == typeof(decimal))
                {
                    object number = data.IsDouble ? (object)data.AsDouble : data.AsInt64;
                    result = Convert.ChangeType(number, storageType, CultureInfo.InvariantCulture);
                    return fsResult.Success;
                }
            }
            catch (Exception e)
            {
                return fsResult.Fail(e.Message);
            }

            fsResult outcome = fsResult.Success;
            if (storageType.IsArray || typeof(IList).IsAssignableFrom(storageType))
            {
                if ((outcome += CheckList(data)).Failed) return outcome;
                Type element = ElementType(storageType);
                List<fsData> items = data.AsList;
                IList list = storageType.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(storageType);
                for (int i = 0; i < items.Count; i++)
                {
                    object item = null;
                    outcome += TryDeserialize(items[i], element, ref item);
                    if (storageType.IsArray) list[i] = item; else list.Add(item);
                }
                result = list;
                return outcome;
            }

            if (!data.IsDictionary) return fsResult.Fail("Expected an object for " + storageType + " but got " + data.Type);
            if (result == null) result = Activator.CreateInstance(storageType, true);
            Dictionary<string, fsData> dict = data.AsDictionary;
            foreach (MemberInfo member in Members(storageType))
            {
                fsData memberData;
                if (!dict.TryGetValue(member.Name, out memberData)) continue;
                FieldInfo field = member as FieldInfo;
                PropertyInfo property = member as PropertyInfo;
                object value = null;
                outcome += TryDeserialize(memberData, field != null ? field.FieldType : property.PropertyType, ref value);
                if (field != null) field.SetValue(result, value); else property.SetValue(result, value, null);
            }
            return outcome;
        }

        static fsResult CheckList(fsData data)
        {
            return data.IsList ? fsResult.Success : fsResult.Fail("Expected a list but got " + data.Type);
        }

        static Type ElementType(Type listType)
        {
            if (listType.IsArray) return listType.GetElementType();
            return listType.IsGenericType ? listType.GetGenericArguments()[0] : typeof(object);
        }

        /// <summary>
        /// Members are picked only by being public, writable and not indexers. Attributes such as
        /// fsIgnore, fsProperty, NonSerialized or SerializeField are not consulted here, unlike
        /// FullSerializer, which uses them to leave members out or add them.
        /// </summary>
        static IEnumerable<MemberInfo> Members(Type type)
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (!f.IsInitOnly && !f.IsLiteral) yield return f;
            foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && p.GetSetMethod() != null && p.GetGetMethod() != null)
                    yield return p;
        }

        fsDirectConverter GetConverter(Type type)
        {
            fsDirectConverter converter;
            if (m_Converters.TryGetValue(type, out converter)) return converter;
            Type converterType;
            if (DirectConverterTypes().TryGetValue(type, out converterType))
            {
                converter = (fsDirectConverter)Activator.CreateInstance(converterType);
                converter.Serializer = this;
            }
            m_Converters[type] = converter;
            return converter;
        }

        // Like FullSerializer, direct converters are found in the loaded assemblies.
        static Dictionary<Type, Type> DirectConverterTypes()
        {
            if (s_DirectConverterTypes != null) return s_DirectConverterTypes;
            var found = new Dictionary<Type, Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                {
                    if (t.IsAbstract || !typeof(fsDirectConverter).IsAssignableFrom(t) || t.GetConstructor(Type.EmptyTypes) == null) continue;
                    var instance = (fsDirectConverter)Activator.CreateInstance(t);
                    found[instance.ModelType] = t;
                }
            }
            return s_DirectConverterTypes = found;
        }
    }
}
