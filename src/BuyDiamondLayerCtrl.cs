/*
 * Animates a panel's vertical scale with DOTween. Show activates the object and then grows content
 * to full height after a short delay. Hide and OnGetMore shrink it and deactivate it when the
 * tween completes, and OnGetMore then asks the HUD singleton to open the premium layer.
 */
using DG.Tweening;
using UnityEngine;

public class BuyDiamondLayerCtrl : MonoBehaviour
{
    public Transform content;

    public void Show()
    {
        gameObject.SetActive(true);
        content.DOScaleY(1.0f, 0.7f).SetEase(Ease.OutQuart).SetDelay(0.15f).Play();
    }

    public void Hide()
    {
        content.DOScaleY(0.0f, 0.5f).SetEase(Ease.OutQuart).OnComplete(() =>
        {
            gameObject.SetActive(false);
        }).Play();
    }

    public void OnWatchVideoReward()
    {
        Debug.Log("OnWatchVideoReward");
    }

    public void OnGetMore()
    {
        content.DOScaleY(0.0f, 0.7f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            gameObject.SetActive(false);
            HUDSceneCtrl.Instance.ShowPremiumLayer();
        }).Play();
    }
}
