/*
 * Keeps every registered ISavable in one JSON file, by default save.json under persistentDataPath.
 * The root object holds one property per savable, named by its runtime class name, and each
 * savable writes and reads its own value. IsSaving and HasSave report progress and whether a file
 * exists.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using R3;

public class SaveManager : IDisposable
{
    public ReactiveProperty<bool> IsSaving { get; } = new(false);
    public ReactiveProperty<bool> HasSave { get; } = new(false);

    private readonly string _savePath;
    private readonly List<ISavable> _savables = new();

    public SaveManager(string savePath = null)
    {
        _savePath = savePath ?? Path.Combine(Application.persistentDataPath, "save.json");
        // HasSave is checked here once and afterwards set only by a save that succeeds.
        HasSave.Value = File.Exists(_savePath);
    }

    public void RegisterSavable(ISavable savable) => _savables.Add(savable);

    /// <summary>
    /// File.CreateText overwrites any existing file. If writing throws, IsSaving is still cleared
    /// in the finally block, but HasSave is not set.
    /// </summary>
    public void SaveAll()
    {
        IsSaving.Value = true;
        try
        {
            using var writer = new JsonTextWriter(File.CreateText(_savePath));
            writer.WriteStartObject();
            foreach (var s in _savables)
            {
                writer.WritePropertyName(s.GetType().Name);
                s.Save(writer);
            }
            writer.WriteEndObject();
            HasSave.Value = true;
        }
        finally { IsSaving.Value = false; }
    }

    public void LoadAll()
    {
        // With no file, nothing is loaded, and the savables keep their current values.
        if (!File.Exists(_savePath)) return;

        using var reader = new JsonTextReader(File.OpenText(_savePath));
        while (reader.Read())
        {
            if (reader.TokenType == JsonToken.PropertyName)
            {
                string name = reader.Value.ToString();
                // Only the first savable of the matching class gets the data. Unknown names are
                // skipped with their contents.
                var savable = _savables.FirstOrDefault(s => s.GetType().Name == name);
                if (savable != null) savable.Load(reader);
                else reader.Skip();
            }
        }
    }

    /// <summary>
    /// Resetting and then saving leaves the file holding the default state.
    /// </summary>
    public void ResetAll()
    {
        foreach (var s in _savables)
            s.Reset();

        SaveAll();
    }

    /// <summary>
    /// Dispose only clears the registrations. It leaves the file and the reactive properties as
    /// they are.
    /// </summary>
    public void Dispose() => _savables.Clear();
}
