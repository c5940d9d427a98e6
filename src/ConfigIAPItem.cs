/*
 * One FileHelpers row per tab-separated line, skipping the first line, empty lines and // comment
 * lines.
 */
using FileHelpers;

[DelimitedRecord("\t")]
[IgnoreFirst(1)]
[IgnoreEmptyLines]
[IgnoreCommentedLines("//")]
public class ConfigIAPItem
{
    public string productID;
    [FieldConverter(typeof(InAppPurchaseTypeConverter))]
    public InAppPurchaseType type;
}

public enum InAppPurchaseType
{
    CONSUMABLE,
    NON_CONSUMABLE,
    SUBSCRIPTIONS
}
