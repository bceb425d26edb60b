using CyviLix.PSG.Runtime.Meta.Systems.LevelSystem;
using Newtonsoft.Json;

namespace CyviLix.PSG.Runtime.Meta.PlayerProgress
{
	public class LevelSavable : ISavable
	{
		private readonly PlayerLevelProgress _level;

		public LevelSavable(PlayerLevelProgress level)
		{
			_level = level;
		}

		/// <summary>
		/// Writes a nested object such as {"level": 3, "exp": 5} under the property name SaveManager
		/// gives it. These property names must stay equal to the cases in Load. Otherwise a saved
		/// value is skipped when it is read back.
		/// </summary>
		public void Save(JsonWriter writer)
		{
			writer.WriteStartObject();
			writer.WritePropertyName("level");
			writer.WriteValue(_level.CurrentLevel.Value);
			
			writer.WritePropertyName("exp");
			writer.WriteValue(_level.CurrentExp.Value);
			writer.WriteEndObject();
		}

		public void Load(JsonReader reader)
		{
			// Reads until the closing brace of its own object so the outer reader resumes on the next
			// savable. A property it does not recognise is skipped.
			while (reader.Read())
			{
				if (reader.TokenType == JsonToken.EndObject)
					break;

				if (reader.TokenType == JsonToken.PropertyName)
				{
					switch (reader.Value.ToString())
					{
						case "level":
							// A JSON null falls back to level 1 and 0 experience.
							_level.CurrentLevel.Value = reader.ReadAsInt32() ?? 1;
							break;
						case "exp":
							_level.CurrentExp.Value = reader.ReadAsInt32() ?? 0;
							break;
					}
				}
			}
		}

		public void Reset()
		{
			_level.Reset();
		}
	}
}
