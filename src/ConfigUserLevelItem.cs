/*
 * Tab-delimited level row whose constructor defaults to level 1 with zero experience.
 */
using FileHelpers;

[DelimitedRecord("\t")]
[IgnoreFirst(1)]
[IgnoreEmptyLines]
[IgnoreCommentedLines("//")]
public class ConfigUserLevelItem
{
    public int level;
    public int expTotal;
    public ConfigUserLevelItem()
    {
        level = 1;
        expTotal = 0;
    }
}
