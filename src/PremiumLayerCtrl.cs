/*
 * Slides a premium purchase panel in and out and passes buy and restore taps to IAPService. A
 * successful purchase slides the panel away, and a failed one only logs.
 */
using DG.Tweening;
using UnityEngine;

public class PremiumLayerCtrl : MonoBehaviour
{
    public GameObject btnRestore;
    void OnEnable()
    {

    }

    public void Show()
    {
        gameObject.SetActive(true);
        transform.DOLocalMoveY(0, .8f, true).SetEase(Ease.InFlash).Play();
    }

    public void Hide()
    {
        // The panel slides up to local Y 1028 over 0.8 s and is deactivated only when the tween
        // completes.
        transform.DOLocalMoveY(1028f, .8f, true).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            gameObject.SetActive(false);
        }).Play();
    }

    public void OnBuyPremiumClicked()
    {
        Debug.Log("BUY PREMIUM");
        IAPService.Instance.BuyItemWithProductID("com.evvezo.ttd.removeads", OnBuyPremiumProcess);
    }

    void OnBuyPremiumProcess(bool isSuccess)
    {
        if (isSuccess)
        {
            Hide();
        }
        else
        {
            Debug.Log("BUY FAILED");
        }
    }

    public void OnRestoreClicked()
    {
        Debug.Log("RESTORE");
        IAPService.Instance.RestorePurchased();
    }


}
