/*
 * Fills and handles the character gift popup. OnShow reads the gifted character index from player
 * data and uses it to index both the sprite array and the characterUnclock list, which give the
 * avatar, name and star requirement. Equip copies that index into the selected character and then
 * hides the popup.
 */
using Evvezo.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class GiftCharacterCtrl : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI titleTMP;
    [SerializeField] Sprite[] iconCharacter;
    [SerializeField] Image avatarCharacter;
    [SerializeField] TextMeshProUGUI nameCharacterTMP;
    [SerializeField] TextMeshProUGUI starUnclockTMP;

    public void OnShow() {
        int IdCharacterGift = PlayerDataService.Instance.GetPlayerData().IDCharacterGift;
        gameObject.SetActive(true);
        // The gift index must be valid for both iconCharacter and characterUnclock, or the
        // indexing throws.
        avatarCharacter.sprite = iconCharacter[IdCharacterGift];
        nameCharacterTMP.text = PlayerDataService.instance.GetPlayerData().gameData.characterUnclock[IdCharacterGift].Name.ToString();
        starUnclockTMP.text = "Get " + PlayerDataService.instance.GetPlayerData().gameData.characterUnclock[IdCharacterGift].Star.ToString() + " stars to unlock";
    }

    public void OnHide() {
        gameObject.SetActive(false);
    }

    public void Equip()
    {
        PlayerDataService.Instance.GetPlayerData().IDCharacterSelect = PlayerDataService.Instance.GetPlayerData().IDCharacterGift;
        OnHide();
    }

    public void OnBack() {
        OnHide();
    }
}
