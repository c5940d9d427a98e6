// Stand-in for FullSerializer (not its maker's code): JSON to and from plain objects (public fields included), handed on to System.Text.Json.
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace FullSerializer
{
    /// <summary>Parsed JSON, or the mark that the text was not JSON.</summary>
    public sealed class fsData
    {
        internal readonly JsonNode node;
        internal readonly bool failed;

        internal fsData(JsonNode node, bool failed = false)
        {
            this.node = node;
            this.failed = failed;
        }
    }

    public struct fsResult
    {
        internal fsResult(bool failed)
        {
            Failed = failed;
        }

        public bool Failed { get; }
    }

    public static class fsJsonParser
    {
        /// <summary>Text that is not JSON gives data that fsSerializer reports as Failed.</summary>
        public static fsData Parse(string input)
        {
            try
            {
                return new fsData(JsonNode.Parse(input ?? string.Empty));
            }
            catch (JsonException)
            {
                return new fsData(null, true);
            }
        }
    }

    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData data) => data.node?.ToJsonString() ?? "null";
    }

    public class fsSerializer
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() }
        };

        /// <summary>JSON that does not fit T (or was not JSON) gives Failed and leaves instance as it was.</summary>
        public fsResult TryDeserialize<T>(fsData data, ref T instance)
        {
            if (data.failed)
                return new fsResult(true);
            try
            {
                instance = data.node.Deserialize<T>(options);
                return new fsResult(false);
            }
            catch (Exception e) when (e is JsonException || e is NotSupportedException || e is InvalidOperationException)
            {
                return new fsResult(true);
            }
        }

        public fsResult TrySerialize<T>(T instance, out fsData data)
        {
            try
            {
                data = new fsData(JsonSerializer.SerializeToNode(instance, options));
                return new fsResult(false);
            }
            catch (Exception e) when (e is JsonException || e is NotSupportedException || e is InvalidOperationException)
            {
                data = new fsData(null, true);
                return new fsResult(true);
            }
        }
    }
}
