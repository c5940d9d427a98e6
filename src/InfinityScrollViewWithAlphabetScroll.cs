/*
 * Looks up the first data index for a first character. Any character above 'Z', lowercase letters
 * included, is looked up as "#", and a character with no entry gives totalNumberItem - 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InfinityScrollViewWithAlphabetScroll : InfinityScrollView
{
    private const char SPECIAL_CHAR_AFTER_Z = '#';

    private const char FIRST_CHAR_IN_ALPHABET = 'A';
    private const char LAST_CHAR_IN_ALPHABET = 'Z';

    [Header("AlphabetScroll")]
    private Dictionary<char, int> dicIndexAlphabetInData = new Dictionary<char, int>();

    public int GetIndexOfCharInListSongData(char currentChar)
    {
        if (currentChar > LAST_CHAR_IN_ALPHABET)
        {
            currentChar = SPECIAL_CHAR_AFTER_Z;
        }
        if (!dicIndexAlphabetInData.ContainsKey(currentChar))
        {
            return totalNumberItem - 1;
        }
        return dicIndexAlphabetInData[currentChar];
    }
}
