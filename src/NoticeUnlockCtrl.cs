/*
 * Shows a song notice popup with the song's name and background, and picks which of two panels to
 * show from isLock.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NoticeUnlockCtrl : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI nameSongTMP;
    [SerializeField]
    private Image bgItemSong;
    [SerializeField]
    private GameObject panelStar;
    [SerializeField]
    private GameObject panelLock;

    public void OnShow(string songName, Sprite bg, bool isLock)
    {
        gameObject.SetActive(true);
        nameSongTMP.text = songName.ToString();
        bgItemSong.sprite = bg;
        

        panelStar.SetActive(false);
        panelLock.SetActive(true);

        // The lock panel shows by default; isLock true swaps it for the star panel instead.
        if(isLock)
        {
            panelStar.SetActive(true);
            panelLock.SetActive(false);
        }
        
    }

    public void OnHide()
    {
        gameObject.SetActive(false);
    }
}
