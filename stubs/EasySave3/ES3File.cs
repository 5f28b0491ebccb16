// Stand-in for Easy Save 3's ES3File: a save file kept in memory as key -> typed value. A new ES3File
// reads "SaveFile.es3" under Application.persistentDataPath if it exists, Save and Load work on the
// copy in memory, and Sync writes every key back to that one file. Each value is stored as JSON
// (System.Text.Json) with a tag naming the type it was saved as; Load converts between number types
// (a long saved may be loaded as an int and the other way round).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

public class ES3File
{
    private const string FileName = "SaveFile.es3";

    private static readonly Dictionary<Type, string> TypeAliases = new Dictionary<Type, string>
    {
        { typeof(bool), "bool" },
        { typeof(byte), "byte" },
        { typeof(sbyte), "sbyte" },
        { typeof(short), "short" },
        { typeof(ushort), "ushort" },
        { typeof(int), "int" },
        { typeof(uint), "uint" },
        { typeof(long), "long" },
        { typeof(ulong), "ulong" },
        { typeof(float), "float" },
        { typeof(double), "double" },
        { typeof(decimal), "decimal" },
        { typeof(string), "string" },
        { typeof(DateTime), "DateTime" },
    };

    private static readonly HashSet<string> NumberTags = new HashSet<string>
    {
        "byte", "sbyte", "short", "ushort", "int", "uint", "long", "ulong", "float", "double", "decimal"
    };

    private readonly string mPath;
    private readonly Dictionary<string, Entry> mEntries = new Dictionary<string, Entry>();

    private struct Entry
    {
        public string Type;
        public JsonElement Value;
    }

    public ES3File()
    {
        mPath = Path.Combine(UnityEngine.Application.persistentDataPath, FileName);
        if (File.Exists(mPath))
        {
            ReadFile();
        }
    }

    public void Save<T>(string key, T value)
    {
        // The value is serialised now, so later changes to a saved list or dictionary do not reach
        // the save until it is saved again.
        Entry entry = new Entry();
        entry.Type = TagOf(typeof(T));
        entry.Value = JsonSerializer.SerializeToElement(value);
        mEntries[key] = entry;
    }

    public T Load<T>(string key, T defaultValue)
    {
        Entry entry;
        if (!mEntries.TryGetValue(key, out entry))
        {
            return defaultValue;
        }

        Type target = typeof(T);
        string targetTag = TagOf(target);
        if (entry.Type == targetTag)
        {
            return entry.Value.Deserialize<T>();
        }
        if (NumberTags.Contains(entry.Type) && NumberTags.Contains(targetTag))
        {
            object number;
            decimal exact;
            if (entry.Value.TryGetDecimal(out exact))
            {
                number = exact;
            }
            else
            {
                number = entry.Value.GetDouble();
            }
            return (T)Convert.ChangeType(number, target, CultureInfo.InvariantCulture);
        }
        throw new InvalidCastException("ES3File: key \"" + key + "\" was saved as " + entry.Type
            + " and cannot be loaded as " + targetTag + ".");
    }

    public void Sync()
    {
        string folder = Path.GetDirectoryName(mPath);
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }

        using (FileStream stream = new FileStream(mPath, FileMode.Create, FileAccess.Write))
        {
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions
                {
                    Indented = true,
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                }))
            {
                writer.WriteStartObject();
                foreach (KeyValuePair<string, Entry> pair in mEntries)
                {
                    writer.WritePropertyName(pair.Key);
                    writer.WriteStartObject();
                    writer.WriteString("type", pair.Value.Type);
                    writer.WritePropertyName("value");
                    pair.Value.Value.WriteTo(writer);
                    writer.WriteEndObject();
                }
                writer.WriteEndObject();
            }
        }
    }

    private void ReadFile()
    {
        using (JsonDocument document = JsonDocument.Parse(File.ReadAllBytes(mPath)))
        {
            foreach (JsonProperty property in document.RootElement.EnumerateObject())
            {
                Entry entry = new Entry();
                entry.Type = property.Value.GetProperty("type").GetString();
                entry.Value = property.Value.GetProperty("value").Clone();
                mEntries[property.Name] = entry;
            }
        }
    }

    // The tag names a type as C# writes it: "int", "List<string>", "Dictionary<int,int>".
    private static string TagOf(Type type)
    {
        string alias;
        if (TypeAliases.TryGetValue(type, out alias))
        {
            return alias;
        }
        if (type.IsGenericType)
        {
            string name = type.Name;
            int tick = name.IndexOf('`');
            if (tick >= 0)
            {
                name = name.Substring(0, tick);
            }
            Type[] arguments = type.GetGenericArguments();
            string[] argumentTags = new string[arguments.Length];
            for (int i = 0; i < arguments.Length; i++)
            {
                argumentTags[i] = TagOf(arguments[i]);
            }
            return name + "<" + string.Join(",", argumentTags) + ">";
        }
        return type.FullName;
    }
}
