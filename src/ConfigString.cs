using System.Collections.Generic;

/// <summary>
/// The localization table: tab-separated, a header row "id", then a column per language, then a
/// row per string id. Empty and // lines are ignored.
/// </summary>
public class ConfigString
{
    /// <summary>
    /// Language names from the header; language index i (1-based) is languages[i - 1].
    /// </summary>
    public List<string> languages = new List<string>();
    private Dictionary<int, string[]> rows = new Dictionary<int, string[]>();

    public int count
    {
        get { return rows.Count; }
    }

    /// <summary>
    /// False, adding nothing, when the header names no language or a row's id is not a number.
    /// </summary>
    public bool AppendConfigFromData(string text)
    {
        List<string[]> lines = new List<string[]>();
        foreach (string line in text.Split('\n'))
        {
            string trimmed = line.TrimEnd('\r');
            if (trimmed.Trim().Length > 0 && !trimmed.StartsWith("//"))
            {
                lines.Add(trimmed.Split('\t'));
            }
        }
        if (lines.Count == 0 || lines[0].Length < 2)
        {
            return false;
        }
        Dictionary<int, string[]> read = new Dictionary<int, string[]>();
        for (int i = 1; i < lines.Count; i++)
        {
            int id;
            if (!int.TryParse(lines[i][0], out id))
            {
                return false;
            }
            read[id] = lines[i];
        }
        languages = new List<string>(lines[0]);
        languages.RemoveAt(0);
        foreach (KeyValuePair<int, string[]> row in read)
        {
            rows[row.Key] = row.Value;
        }
        return true;
    }

    /// <summary>
    /// The text of id in language languageIndex (1-based), or null when the table has none.
    /// </summary>
    public string GetString(int id, int languageIndex)
    {
        string[] row;
        if (rows.TryGetValue(id, out row) && languageIndex >= 1 && languageIndex < row.Length)
        {
            return row[languageIndex];
        }
        return null;
    }
}
