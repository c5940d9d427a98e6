using System;
using FileHelpers;

/// <summary>
/// Reads a purchase type by name (any case). An unknown name gives a value outside the enum
/// instead of failing the whole table.
/// </summary>
public class InAppPurchaseTypeConverter : ConverterBase
{
    public override object StringToField(string from)
    {
        InAppPurchaseType type;
        if (Enum.TryParse(from, true, out type))
        {
            return type;
        }
        return (InAppPurchaseType)(-1);
    }
}
