// Stand-in for the FullSerializer library (JSON serialization; only what the game calls): public
// fields go to and from JSON through Newtonsoft.Json; a type marked [fsObject] is written with its
// version, and data of an older version is read as that older model and built into the current
// type through the constructor that takes it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace FullSerializer
{
    public class fsSerializer
    {
        private const string VersionKey = "$version";

        private readonly JsonSerializer json;

        public fsSerializer()
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.ContractResolver = new PublicFieldsResolver();
            // a collection that a constructor already filled is replaced by the saved one
            settings.ObjectCreationHandling = ObjectCreationHandling.Replace;
            settings.Converters.Add(new TypeConverter());
            settings.Converters.Add(new VersionedConverter());
            json = JsonSerializer.Create(settings);
        }

        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            data = null;
            try
            {
                // storageType is ignored here. FullSerializer writes a "$type" entry when the
                // value's runtime type differs from storageType, and this stub writes none, so a
                // derived value is read back as storageType itself.
                data = new fsData(instance == null ? JValue.CreateNull() : JToken.FromObject(instance, json), null);
                return new fsResult();
            }
            catch (Exception e)
            {
                return new fsResult(e.Message);
            }
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            // FullSerializer's fsJsonParser.Parse reports bad text itself as a failed fsResult.
            // This stub keeps the parse error in the data instead and reports it only here.
            if (data.parseError != null)
            {
                return new fsResult(data.parseError);
            }
            try
            {
                result = data.json.ToObject(storageType, json);
                return new fsResult();
            }
            catch (Exception e)
            {
                return new fsResult(e.Message);
            }
        }

        private static fsObjectAttribute VersionOf(Type type)
        {
            fsObjectAttribute attribute = type.GetCustomAttribute<fsObjectAttribute>();
            return attribute != null && attribute.versionString != null ? attribute : null;
        }

        // the type itself or one of its older models (and theirs) that was written as this version
        private static Type ModelOfVersion(Type type, string version)
        {
            fsObjectAttribute attribute = VersionOf(type);
            if (attribute == null)
            {
                return null;
            }
            if (attribute.versionString == version)
            {
                return type;
            }
            foreach (Type previous in attribute.previousModels)
            {
                Type model = ModelOfVersion(previous, version);
                if (model != null)
                {
                    return model;
                }
            }
            return null;
        }

        // builds the current type from an older model, one constructor step a version
        private static object Upgrade(object old, Type type)
        {
            if (old.GetType() == type)
            {
                return old;
            }
            foreach (Type previous in VersionOf(type).previousModels)
            {
                if (ModelOfVersion(previous, VersionOf(old.GetType()).versionString) == old.GetType())
                {
                    return Activator.CreateInstance(type, Upgrade(old, previous));
                }
            }
            throw new JsonSerializationException("No constructor path from " + old.GetType() + " to " + type);
        }

        /// <summary>Public instance fields only; a type without a parameterless constructor is made without running one.</summary>
        private class PublicFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                foreach (FieldInfo field in objectType.GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!field.IsNotSerialized)
                    {
                        members.Add(field);
                    }
                }
                return members;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (contract.DefaultCreator == null && !objectType.IsAbstract)
                {
                    contract.DefaultCreator = delegate { return RuntimeHelpers.GetUninitializedObject(objectType); };
                }
                fsObjectAttribute attribute = VersionOf(objectType);
                if (attribute != null)
                {
                    JsonProperty version = new JsonProperty();
                    version.PropertyName = VersionKey;
                    version.PropertyType = typeof(string);
                    version.DeclaringType = objectType;
                    version.ValueProvider = new ConstantValue(attribute.versionString);
                    version.Readable = true;
                    contract.Properties.Insert(0, version);
                }
                return contract;
            }

            protected override JsonArrayContract CreateArrayContract(Type objectType)
            {
                JsonArrayContract contract = base.CreateArrayContract(objectType);
                // a stack is written top first, so it is pushed back bottom first
                if (objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(Stack<>))
                {
                    contract.HasParameterizedCreator = true;
                    contract.OverrideCreator = delegate(object[] args)
                    {
                        IList bottomFirst = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(contract.CollectionItemType));
                        foreach (object item in (IEnumerable)args[0])
                        {
                            bottomFirst.Insert(0, item);
                        }
                        return Activator.CreateInstance(objectType, bottomFirst);
                    };
                }
                return contract;
            }
        }

        private class ConstantValue : IValueProvider
        {
            private readonly string value;

            public ConstantValue(string value)
            {
                this.value = value;
            }

            public object GetValue(object target)
            {
                return value;
            }

            public void SetValue(object target, object value)
            {
            }
        }

        /// <summary>Reads a versioned type, through its older model when the data is of an older version.</summary>
        private class VersionedConverter : JsonConverter
        {
            public override bool CanWrite
            {
                get { return false; }
            }

            public override bool CanConvert(Type objectType)
            {
                return VersionOf(objectType) != null;
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                JObject data = JObject.Load(reader);
                JToken version;
                Type model = objectType;
                if (data.TryGetValue(VersionKey, out version))
                {
                    model = ModelOfVersion(objectType, (string)version);
                    if (model == null)
                    {
                        throw new JsonSerializationException(objectType + " has no model of version " + version);
                    }
                    data.Remove(VersionKey);
                }
                object result = ((JsonObjectContract)serializer.ContractResolver.ResolveContract(model)).DefaultCreator();
                serializer.Populate(data.CreateReader(), result);
                return Upgrade(result, objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>A System.Type, open generic or closed, as its assembly-qualified name.</summary>
        private class TypeConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(Type).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return reader.TokenType == JsonToken.Null ? null : Type.GetType((string)reader.Value, true);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue(((Type)value).AssemblyQualifiedName);
            }
        }
    }
}
