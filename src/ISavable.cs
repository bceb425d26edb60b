/*
 * The contract for state that SaveManager writes, reads back and resets.
 */
using Newtonsoft.Json;

public interface ISavable
{
  void Save(JsonWriter writer);
  void Load(JsonReader reader);
  void Reset();
}
