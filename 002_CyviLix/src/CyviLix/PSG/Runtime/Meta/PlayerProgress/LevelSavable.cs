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
		/// These property names must stay equal to the cases in Load. Otherwise a saved value is
		/// skipped when it is read back.
		/// </summary>
		public void Save(JsonWriter writer)
		{
			writer.WritePropertyName("level");
			writer.WriteValue(_level.CurrentLevel.Value);
			
			writer.WritePropertyName("exp");
			writer.WriteValue(_level.CurrentExp.Value);
		}

		public void Load(JsonReader reader)
		{
			// The loop reads until the reader runs out of tokens. A property it does not recognise
			// is skipped.
			while (reader.Read())
			{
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
