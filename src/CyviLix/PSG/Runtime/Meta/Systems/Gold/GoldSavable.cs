/*
 * Saves the GoldStorage balance as the object {"gold": n} and reads it back, so it can be
 * registered with SaveManager.
 */
using Newtonsoft.Json;

namespace CyviLix.PSG.Runtime.Meta.Systems.Gold
{
  public class GoldSavable : ISavable
  {
    private readonly GoldStorage _goldStorage;
    public GoldSavable(GoldStorage goldStorage) => _goldStorage = goldStorage;
    public void Save(JsonWriter writer)
    {
      writer.WriteStartObject();
      writer.WritePropertyName("gold");
      writer.WriteValue(_goldStorage.Gold.Value);
      writer.WriteEndObject();
    }
    public void Load(JsonReader reader)
    {
      // SaveManager calls this with the reader on this savable's property name. The reads then
      // pass the StartObject and stop at the first EndObject, which closes the gold object.
      while (reader.Read())
      {
        if (reader.TokenType == JsonToken.EndObject)
          break;

        if (reader.TokenType == JsonToken.PropertyName && reader.Value.ToString() == "gold")
        {
          // A null value in the file loads as 0 gold.
          _goldStorage.Gold.Value = reader.ReadAsInt32() ?? 0;
        }
      }
    }
    public void Reset() => _goldStorage.Reset();
  }
}
