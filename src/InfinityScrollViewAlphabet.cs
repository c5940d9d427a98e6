/*
 * Lays a list of names out under letter headers. SetUpAlphabetPosition scans names sorted by first
 * letter and records where each present letter's group starts, its label, and which letters are
 * absent. Setup then clones one Text header per group, spaces rows by characterHeight for each
 * header above them, and scrolls to the top. Rows reuse the inherited pooling and scroll handling
 * through this class's Reload and GetIndexRejectSkip. A slider whose value is a letter position, 0
 * for A through 26 for "#", jumps straight to that letter's header or to the nearest present
 * letter before it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class InfinityScrollViewAlphabet : InfinityScrollView
{
    public Transform characterObjectPrefab;

    [Header("Alphabet sorting setting")]
    public int characterHeight = 20;
    /// <summary>
    /// Ascending positions 0..26 of letters with no names, where 26 stands for "#".
    /// </summary>
    public List<int> listIgnoreAlphabet = new List<int>();
    /// <summary>
    /// Label of each header, in the same order as list_skip_Index.
    /// </summary>
    public List<string> charList = new List<string>();
    public Slider alphabetSlider;

    /// <summary>
    /// Viewport height read in Start, used to stop slider jumps at the end of the content.
    /// </summary>
    private float viewPortSize;
    private bool setUpAlphabetDone = false;

    protected override void Awake()
    {
        base.Awake();
        alphabetSlider.onValueChanged.AddListener((value) =>
        {
            OnSliderChanged(value);
        });
    }

    protected override void Start()
    {
        base.Start();
        viewPortSize = scrollRect.viewport.GetHeight();
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Expects SetUpAlphabetPosition to have run first; otherwise it logs an error and lays out
    /// whatever header list is present.
    /// </summary>
    public override void Setup()
    {
        if (!setUpAlphabetDone)
        {
            Debug.LogError("What the fucKKKKKKKKKKKKKKKKKKKK, not setup alphabet yet: " + gameObject.name);
        }
        // The header template is active only while cloning, so every clone starts active; the item
        // prefab is handled the same way below.
        characterObjectPrefab.gameObject.SetActive(true);
        list_skip_Object = new List<GameObject>();
        for (int i = 0; i < list_skip_Index.Count; i++)
        {
            GameObject obj = Instantiate(characterObjectPrefab.gameObject);
            obj.transform.SetParent(content, false);
            list_skip_Object.Add(obj);
        }
        characterObjectPrefab.gameObject.SetActive(false);
        if (type == InfinityType.VerticleScroll)
        {
            // E.g. 100 names, itemSize 90 and 5 headers of 20 give 9100.
            int listHeight = totalNumberItem * itemSize + list_skip_Index.Count * characterHeight;
            if (useCustomTopItem)
            {
                topBlankItem = topItemIndexSize;
                botBlankItem = 0;
            }
            else
            {
                topBlankItem = 0;
                botBlankItem = 0;
            }
            content.SetHeight(listHeight);
        }
        else
        {
            int width = (totalNumberItem + list_skip_Index.Count) * itemSize;
            content.SetWidth(width);
        }
        arrayCurrent = new GameObject[totalNumberItem];
        prefab.SetActive(true);
        for (int i = 0; i < itemGenerate; i++)
        {
            GameObject obj = null;
            if (!isInit)
            {
                if (i < totalNumberItem)
                {
                    obj = Instantiate(prefab);
                    obj.name = "item_" + i;
                    obj.transform.SetParent(content.transform, false);
                    obj.transform.localScale = Vector3.one;
                    listItem.Add(obj);
                    Reload(obj, i);

                    arrayCurrent[i] = obj;
                }
                else
                {
                    obj = Instantiate(prefab);
                    obj.name = "item_" + i;
                    obj.transform.SetParent(content.transform, false);
                    obj.transform.localScale = Vector3.one;
                    listItem.Add(obj);
                    obj.SetActive(false);
                }
            }
            else
            {
                if (i < totalNumberItem)
                {
                    obj = listItem[i];
                    obj.SetActive(true);
                    Reload(obj, i);
                    arrayCurrent[i] = obj;
                }
                else
                {
                    obj = listItem[i];
                    obj.SetActive(false);
                }
            }
        }

        prefab.SetActive(false);
        isInit = true;

        for (int i = 0; i < list_skip_Index.Count; i++)
        {
            try
            {
                if (i < list_skip_Object.Count && list_skip_Object[i] != null)
                {
                    int index = list_skip_Index[i];
                    // A header leaves out its own gap. E.g. headers [0, 3], itemSize 90 and
                    // characterHeight 20 put header 3 at -(270 + 20) = -290, just above row 3
                    // centred at -355.
                    int count = GetSkipItemCount(index) - 1;
                    float skip_total_skip_localtion = -1 * (index * itemSize + count * characterHeight);
                    list_skip_Object[i].transform.SetParent(content.transform, false);
                    if (type == InfinityType.VerticleScroll)
                    {
                        list_skip_Object[i].transform.localPosition = new Vector3(list_skip_Object[i].transform.localPosition.x, skip_total_skip_localtion, 0);
                        // The header prefab needs a Text component, and charList[i] labels header
                        // i because both lists are built in the same order.
                        list_skip_Object[i].GetComponent<Text>().text = charList[i];
                        list_skip_Object[i].gameObject.name = "Char:" + charList[i];
                    }
                    else
                    {
                        list_skip_Object[i].transform.localPosition = new Vector3((-itemSize) * (index) - itemSize / 2, list_skip_Object[i].transform.localPosition.y, 0);
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message + " " + i);
            }
        }
        // Stops any inertia and shows the top of the list after each layout.
        scrollRect.velocity = Vector2.zero;
        content.localPosition = new Vector2(content.localPosition.x, content.localPosition.y);
        scrollRect.verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// Unlike the inherited version, rows get no topBlankItem offset and each header above adds
    /// characterHeight: row 3 under two headers of 20 with itemSize 90 is centred at -270 - 45 - 40
    /// = -355. Horizontal layouts only log an error, though the item still receives its row.
    /// </summary>
    protected override void Reload(GameObject obj, int indexReload)
    {
        obj.transform.name = "item_" + indexReload;
        int localtion = GetLocaltionWithSkip(indexReload);
        int skipCount = GetSkipItemCount(indexReload);
        float newLocalTion = -itemSize * (localtion) - itemSize / 2 - skipCount * characterHeight;
        if (type == InfinityType.VerticleScroll)
        {
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, newLocalTion, obj.transform.localPosition.z);
        }
        else
        {
            Debug.LogError("Currently, not support for Horizontal yet, if you want, do it yourself :yaoming:");
        }
        obj.GetComponent<InfinityBaseDragItem>().Reload(indexReload);
    }

    public override int GetLocaltionWithSkip(int index)
    {
        return index;
    }

    /// <summary>
    /// Same conversion as the inherited one with characterHeight as the header size, e.g. index 30
    /// under five headers of 20 with itemSize 90 gives 30 - 1 = 29. The result is not clamped at
    /// zero.
    /// </summary>
    public override int GetIndexRejectSkip(int index)
    {
        int count = GetSkipItemCount(index);
        int total_skip = Mathf.RoundToInt((float)count * characterHeight / itemSize);
        index = index - total_skip;
        return index;
    }

    /// <summary>
    /// Counts headers at or before the row, like the inherited private counter.
    /// </summary>
    private int GetSkipItemCount(int index)
    {
        int count = 0;
        for (int i = 0; i < list_skip_Index.Count; i++)
        {
            if (list_skip_Index[i] <= index)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Expects names sorted by first letter, each non-empty, with names starting outside A to Z
    /// after the Z group; a letter's scan stops at the first name not starting with it. Upper-cases
    /// the caller's array in place and destroys the current headers. E.g. apple, avocado, banana,
    /// cherry give starts [0, 2, 3], labels A, B, C and absent positions 3..26.
    /// </summary>
    public List<int> SetUpAlphabetPosition(string[] alphabetSortedList)
    {
        if (list_skip_Object.Count > 0)
        {
            for (int i = list_skip_Object.Count - 1; i >= 0; i--)
            {
                Destroy(list_skip_Object[i]);
            }
        }

        charList.Clear();
        listIgnoreAlphabet.Clear();

        int contentLenght = alphabetSortedList.Length;
        int currentChar = 0;
        List<int> results = new List<int>();
        // Starts with 0 and then gains the end of each present group, so dropping the final end
        // leaves each group's start.
        results.Add(0);
        bool isExitsSong = false;
        for (char c = 'A'; c <= 'Z'; c++)
        {
            isExitsSong = false;
            char nextChar = (char)(c + 1);
            for (int i = currentChar; i < contentLenght; i++)
            {
                alphabetSortedList[i] = alphabetSortedList[i].ToUpper();
                // Both ordinal comparisons on a one-character string hold only when it equals c.
                if (string.CompareOrdinal(alphabetSortedList[i].Substring(0, 1), c + string.Empty) >= 0 &&
                    string.CompareOrdinal(alphabetSortedList[i].Substring(0, 1), nextChar + string.Empty) < 0)
                {
                    isExitsSong = true;
                    currentChar += 1;
                }
                else
                {
                    break;
                }
            }
            if (isExitsSong)
            {
                results.Add(currentChar);
                charList.Add(c.ToString());
            }
            else
            {
                listIgnoreAlphabet.Add(c - 'A');
            }
        }

        // Only names after the Z group that begin outside A to Z count for "#".
        isExitsSong = false;
        for (int i = currentChar; i < contentLenght; i++)
        {
            alphabetSortedList[i] = alphabetSortedList[i].ToUpper();
            if (alphabetSortedList[i][0] < 'A' || alphabetSortedList[i][0] > 'Z')
            {
                isExitsSong = true;
                currentChar += 1;
            }
            else
            {
                break;
            }
        }
        if (isExitsSong)
        {
            results.Add(currentChar);
            charList.Add("#");
        }
        else
        {
            listIgnoreAlphabet.Add(26);
        }
        results.RemoveAt(results.Count - 1); // Xóa dịch cái end-list

        list_skip_Index = results;

        setUpAlphabetDone = true;
        return results;
    }

    /// <summary>
    /// Truncates the value to a letter position and steps down past absent letters, staying at 0 if
    /// A is absent. It then subtracts the absent letters below that position to get a header
    /// position. E.g. with B and C absent, value 4 (E) gives header 2, and value 2 (C) falls back
    /// to A, header 0.
    /// </summary>
    private void OnSliderChanged(float value)
    {
        if (list_skip_Object.Count == 0)
        {
            return;
        }
        scrollRect.velocity = Vector2.zero;
        int index = (int)value;
        int newIndex = index;
        int countIgnore = 0;
        while (listIgnoreAlphabet.Contains(newIndex))
        {
            if(newIndex <= 0)
            {
                break;
            }
            newIndex--;
        }
        if (listIgnoreAlphabet.Count > 0 && newIndex > listIgnoreAlphabet[listIgnoreAlphabet.Count - 1])
        {
            countIgnore = listIgnoreAlphabet.Count;
        }
        else if (listIgnoreAlphabet.Count > 0 && newIndex > listIgnoreAlphabet[0])
        {
            for (int i = 0; i < listIgnoreAlphabet.Count; i++)
            {
                if (newIndex > listIgnoreAlphabet[i])
                {
                    countIgnore++;
                }
            }
        }
        newIndex -= countIgnore;
        index = newIndex;

        // Header y grows negative going down, so its negation is the content offset that brings
        // the header to the top, e.g. -290 gives 290. The offset is capped at content height minus
        // viewport height.
        float newPositionY = -1f * list_skip_Object[index].transform.localPosition.y;
        if (newPositionY >= content.GetHeight() - viewPortSize)
        {
            newPositionY = content.GetHeight() - viewPortSize;
        }

        content.localPosition = new Vector2(content.localPosition.x, newPositionY);
    }
}
