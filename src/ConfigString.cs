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
    /// False when the header names no language or a row's id is not a number.
    /// </summary>
    public bool AppendConfigFromData(string text)
    {
        bool isHeader = true;
        foreach (string line in text.Replace("\r", "").Split('\n'))
        {
            if (line.Trim().Length == 0 || line.StartsWith("//"))
            {
                continue;
            }
            string[] cells = line.Split('\t');
            int id;
            if (isHeader)
            {
                languages = new List<string>(cells);
                languages.RemoveAt(0);
                isHeader = false;
            }
            else if (int.TryParse(cells[0], out id))
            {
                rows[id] = cells;
            }
            else
            {
                return false;
            }
        }
        return languages.Count > 0;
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
