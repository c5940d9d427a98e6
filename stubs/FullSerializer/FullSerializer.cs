// Stand-in for FullSerializer (not its maker's code): JSON to and from plain objects (public fields included), handed on to System.Text.Json.
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace FullSerializer
{
    /// <summary>Parsed JSON, or the reason the text was not JSON.</summary>
    public sealed class fsData
    {
        internal readonly JsonNode node;
        internal readonly string error;

        internal fsData(JsonNode node, string error = null)
        {
            this.node = node;
            this.error = error;
        }
    }

    public struct fsResult
    {
        private readonly string message;

        internal fsResult(string message)
        {
            this.message = message;
        }

        public bool Failed => message != null;
        public bool Succeeded => message == null;
        public string FormattedMessages => message ?? string.Empty;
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
            catch (JsonException e)
            {
                return new fsData(null, e.Message);
            }
        }
    }

    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData data) => data.node?.ToJsonString() ?? "null";

        public static string PrettyJson(fsData data) => data.node?.ToJsonString(new JsonSerializerOptions { WriteIndented = true }) ?? "null";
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
            if (data.error != null)
                return new fsResult(data.error);
            try
            {
                instance = data.node.Deserialize<T>(options);
                return new fsResult(null);
            }
            catch (Exception e) when (e is JsonException || e is NotSupportedException || e is InvalidOperationException)
            {
                return new fsResult(e.Message);
            }
        }

        public fsResult TrySerialize<T>(T instance, out fsData data)
        {
            try
            {
                data = new fsData(JsonSerializer.SerializeToNode(instance, options));
                return new fsResult(null);
            }
            catch (Exception e) when (e is JsonException || e is NotSupportedException || e is InvalidOperationException)
            {
                data = new fsData(null, e.Message);
                return new fsResult(e.Message);
            }
        }
    }
}
