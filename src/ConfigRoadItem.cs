/*
 * Tab-delimited road row; FileHelpers skips the header line, blank lines and lines starting with
 * //.
 */
using FileHelpers;
[DelimitedRecord("\t")]
[IgnoreFirst(1)]
[IgnoreEmptyLines]
[IgnoreCommentedLines("//")]
public class ConfigRoadItem
{
    public int id;
    public string name;
    public int levelUnlock;
    public int roadModelId;
}
