using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class ShowAnimBpm : MonoBehaviour
{
    [SerializeField]
    private Transform[] pointTransform;
    [SerializeField
    ]private SkeletonGraphic[] skeletonGraphic;

    private SkeletonGraphic skeletonGraphicCurrent;
    private readonly string NAME_ANIMATION_BEGIN = "road";
    private readonly string NAME_ANIMATION_PLAY = string.Empty ;
    private readonly string NAME_ANIMATION_END = string.Empty;
    
    public void ShowAnim()
    {
        OnHideAnim();
        // The max is exclusive, so the last pointTransform is never chosen.
        var rndPoint = Random.Range(0, pointTransform.Length - 1); 
        // A 1-based index that matches the animation name suffix. The last skeleton is never
        // chosen.
        var index = Random.Range(1, skeletonGraphic.Length);
        string nameAnim = "road_" + index + "(d2)2";
        skeletonGraphicCurrent = skeletonGraphic[index - 1];
        skeletonGraphicCurrent.transform.position = pointTransform[rndPoint].transform.position;
        skeletonGraphicCurrent.gameObject.SetActive(true);
        skeletonGraphicCurrent.AnimationState.SetAnimation(0, nameAnim, false);
        // Hides the skeleton after 0.3 s whatever the animation length. A newer ShowAnim within
        // that time may be the one hidden.
        Sequence sequenceDelay = DOTween.Sequence();
        sequenceDelay.AppendInterval(0.3f)

            .OnComplete(() =>
            {
                // Hủy Sequence sau khi chạy xong
                sequenceDelay.Kill();

                skeletonGraphicCurrent.gameObject.SetActive(false);
            });
    }
    
    public void OnHideAnim()
    {
        for (int i = 0; i < skeletonGraphic.Length; i++)
        {
            if(skeletonGraphic[i].isActiveAndEnabled)
                skeletonGraphic[i].gameObject.SetActive(false);
        }
    }
}
