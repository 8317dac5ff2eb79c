/*
 * Serializes objects to JSON with Newtonsoft, using one shared settings object that the static
 * constructor builds once. The two registered converters write enums as their names and IP
 * addresses as their text form.
 */
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Welvitec.Device.Discovery.Plugin
{
  public class Json
  {
    private static JsonSerializerSettings JsonSerializerSettings { get; }

    static Json()
    {
      JsonSerializerSettings = new JsonSerializerSettings();

      JsonSerializerSettings.Converters.Add(new StringEnumConverter());
      JsonSerializerSettings.Converters.Add(new IpAddressConverter());
    }

    public static string Convert(object data, bool prettyPrint = true)
    {
      // With prettyPrint true, the default, the output is indented; false gives a single line.
      return JsonConvert.SerializeObject(data, prettyPrint ? Formatting.Indented : Formatting.None, JsonSerializerSettings);
    }
  }

  internal class IpAddressConverter : JsonConverter<IPAddress>
  {
    public override void WriteJson(JsonWriter writer, IPAddress value, JsonSerializer serializer)
    {
      writer.WriteValue(value.ToString());
    }

    public override IPAddress ReadJson(JsonReader reader, Type objectType, IPAddress? existingValue, bool hasExistingValue,
                                       JsonSerializer serializer)
    {
      // A JSON null, or text that is not an address, makes IPAddress.Parse throw.
      return IPAddress.Parse((string)reader.Value!);
    }
  }
}
