/// <summary>
/// Extension helpers that remove spaces and replace Vietnamese accented letters with their plain
/// base letters.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// Row 0 lists the base letters, and row i holds the accented forms of the base letter at
    /// position i - 1; for example, row 1 maps to 'a' and row 11, 'đ', maps to 'd'.
    /// </summary>
    private static readonly string[] VietnameseSigns = new string[]
    {
        "aAeEoOuUiIdDyY",
        "áàạảãâấầậẩẫăắằặẳẵ",
        "ÁÀẠẢÃÂẤẦẬẨẪĂẮẰẶẲẴ",
        "éèẹẻẽêếềệểễ",
        "ÉÈẸẺẼÊẾỀỆỂỄ",
        "óòọỏõôốồộổỗơớờợởỡ",
        "ÓÒỌỎÕÔỐỒỘỔỖƠỚỜỢỞỠ",
        "úùụủũưứừựửữ",
        "ÚÙỤỦŨƯỨỪỰỬỮ",
        "íìịỉĩ",
        "ÍÌỊỈĨ",
        "đ",
        "Đ",
        "ýỳỵỷỹ",
        "ÝỲỴỶỸ"
    };

    public static string Sanitize(this string text)
    {
        return StripVietnameseAccent(text);
    }

    public static string StripWhiteSpace(this string text)
    {
        // Removes only the space character; tabs and newlines stay.
        return text.Replace(" ", string.Empty);
    }

    public static string StripVietnameseAccent(string str)
    {
        for (int i = 1; i < VietnameseSigns.Length; i++)
        {
            for (int j = 0; j < VietnameseSigns[i].Length; j++)
                str = str.Replace(VietnameseSigns[i][j], VietnameseSigns[0][i - 1]);
        }

        return str;
    }
}
