// Replaces Easy Save 2 (ES2), which no registry serves: values saved under "name" or "name?tag=t",
// one JSON file per name under Application.persistentDataPath holding its tags, kept across runs.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class ES2 {
	static (string file, string tag) parse(string identifier) {
		int at = identifier.IndexOf("?tag=");
		return at < 0 ? (identifier, "") : (identifier.Substring(0, at), identifier.Substring(at + 5));
	}

	static string path(string file) => Path.Combine(Application.persistentDataPath, file);

	static Dictionary<string, JsonElement> read(string file) => File.Exists(path(file))
		? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path(file)))
		: new Dictionary<string, JsonElement>();

	public static void Save<T>(T value, string identifier) {
		var (file, tag) = parse(identifier);
		var tags = read(file);
		tags[tag] = JsonSerializer.SerializeToElement(value);
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(path(file), JsonSerializer.Serialize(tags));
	}

	/// <summary>Throws when nothing is saved under the identifier.</summary>
	public static T Load<T>(string identifier) {
		var (file, tag) = parse(identifier);
		return read(file).TryGetValue(tag, out var value) ? value.Deserialize<T>() : throw new KeyNotFoundException(identifier + " is not saved");
	}

	public static List<T> LoadList<T>(string identifier) => Load<List<T>>(identifier);

	/// <summary>A bare name asks for the whole file.</summary>
	public static bool Exists(string identifier) {
		var (file, tag) = parse(identifier);
		return file == identifier ? File.Exists(path(file)) : read(file).ContainsKey(tag);
	}

	/// <summary>Deletes the whole file of a bare name, all its tags with it.</summary>
	public static void Delete(string identifier) => File.Delete(path(identifier));
}
