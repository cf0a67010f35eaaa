// Stand-in for the FullSerializer library (JSON serialization; only what the game calls): the JSON
// work is handed to Newtonsoft.Json.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    /// <summary>A JSON value, or the reason the text it came from could not be parsed.</summary>
    public sealed class fsData
    {
        internal readonly JToken json;
        internal readonly string parseError;

        internal fsData(JToken json, string parseError)
        {
            this.json = json;
            this.parseError = parseError;
        }
    }

    public static class fsJsonParser
    {
        /// <summary>Bad text gives data that every later conversion reports as failed.</summary>
        public static fsData Parse(string text)
        {
            try
            {
                JsonTextReader reader = new JsonTextReader(new System.IO.StringReader(text));
                reader.DateParseHandling = DateParseHandling.None;
                JToken json = JToken.ReadFrom(reader);
                // text after the value is as bad as a broken value
                if (reader.Read())
                {
                    throw new JsonReaderException("Unexpected text after the JSON value at " + reader.Path);
                }
                return new fsData(json, null);
            }
            catch (JsonReaderException e)
            {
                return new fsData(null, e.Message);
            }
        }
    }

    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData data)
        {
            return data.json.ToString(Formatting.None);
        }
    }

    /// <summary>Whether a conversion succeeded, with the messages of what went wrong.</summary>
    public struct fsResult
    {
        private readonly string failure;

        internal fsResult(string failure)
        {
            this.failure = failure;
        }

        public void AssertSuccessWithoutWarnings()
        {
            if (failure != null)
            {
                throw new Exception("FullSerializer: " + failure);
            }
        }
    }

    /// <summary>[fsObject("2", typeof(OldModel))]: the type's version and the older models it replaces.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class fsObjectAttribute : Attribute
    {
        internal readonly string versionString;
        internal readonly Type[] previousModels;

        public fsObjectAttribute(string versionString, params Type[] previousModels)
        {
            this.versionString = versionString;
            this.previousModels = previousModels;
        }
    }

    /// <summary>Named by the game's fsIAotConverter; this stand-in makes no ahead-of-time converters.</summary>
    public struct fsAotVersionInfo
    {
    }
}
