/*
 * Shows the profile's characters as rows. OnShow activates the layer, clones rows for any
 * characters not shown yet, then Refresh rewrites every row's label. Select changes the choice
 * only for an unlocked character and saves it. While the layer is active, its OnHide is the escape
 * handler, and the previous handler comes back when it closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the profile's characters with the stars each needs; clicking an unlocked one selects it.
/// The row prefab's root holds a Text and a Button. Escape closes it while it shows.
/// </summary>
public class CharacterLayerCtrl : MonoBehaviour
{
    public GameObject rowPrefab;
    public Transform content;

    /// <summary>
    /// Row i shows character i; rows persist between shows.
    /// </summary>
    List<Text> rows = new List<Text>();
    EscapeHandler.OnEscapeHandling previousEscape;

    public void OnShow()
    {
        gameObject.SetActive(true);
        List<ItemInfo> characters = PlayerDataService.Instance.GetPlayerData().gameData.characterUnclock;
        // The loop starts at rows.Count, so a later show only adds rows for new characters.
        for (int i = rows.Count; i < characters.Count; i++)
        {
            GameObject row = Instantiate(rowPrefab, content);
            // Each listener captures its own copy of the index, not the shared loop variable.
            int index = i;
            row.name = "character_" + characters[i].Id;
            row.GetComponent<Button>().onClick.AddListener(() => Select(index));
            rows.Add(row.GetComponent<Text>());
        }
        Refresh();
    }

    void OnEnable()
    {
        // Saved here so OnDisable can restore it, which lets stacked layers unwind in reverse
        // order.
        previousEscape = EscapeHandler.instance.EscapeHandling;
        EscapeHandler.instance.EscapeHandling = OnHide;
    }

    void OnDisable()
    {
        EscapeHandler.instance.EscapeHandling = previousEscape;
    }

    public void OnHide()
    {
        gameObject.SetActive(false);
    }

    void Select(int index)
    {
        PlayerDataModel data = PlayerDataService.Instance.GetPlayerData();
        if (data.gameData.characterUnclock[index].IsUnclock)
        {
            // Both selection fields get the same index before saving.
            data.IDCharacterSelect = index;
            data.settingPlayerData.character = index;
            PlayerDataService.Instance.Save();
            Refresh();
        }
    }

    void Refresh()
    {
        PlayerDataModel data = PlayerDataService.Instance.GetPlayerData();
        for (int i = 0; i < rows.Count; i++)
        {
            ItemInfo c = data.gameData.characterUnclock[i];
            // An unlocked character at index 2, with 2 selected and Star 5, shows as "Name - 5
            // stars (selected)".
            string state = !c.IsUnclock ? " (locked)" : i == data.IDCharacterSelect ? " (selected)" : "";
            rows[i].text = c.Name + " - " + c.Star + " stars" + state;
        }
    }
}
