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
    private Sequence sequenceDelay;
    private readonly string NAME_ANIMATION_BEGIN = "road";
    private readonly string NAME_ANIMATION_PLAY = string.Empty ;
    private readonly string NAME_ANIMATION_END = string.Empty;
    
    public void ShowAnim()
    {
        OnHideAnim();
        // The max is exclusive, so any pointTransform may be chosen.
        var rndPoint = Random.Range(0, pointTransform.Length); 
        // A 1-based index that matches the animation name suffix, 1 to skeletonGraphic.Length.
        var index = Random.Range(1, skeletonGraphic.Length + 1);
        string nameAnim = "road_" + index + "(d2)2";
        skeletonGraphicCurrent = skeletonGraphic[index - 1];
        skeletonGraphicCurrent.transform.position = pointTransform[rndPoint].transform.position;
        skeletonGraphicCurrent.gameObject.SetActive(true);
        skeletonGraphicCurrent.AnimationState.SetAnimation(0, nameAnim, false);
        // Hides the skeleton after 0.3 s whatever the animation length. A newer ShowAnim within
        // that time cancels the earlier hide, so its own skeleton gets the full 0.3 s.
        sequenceDelay.Kill();
        sequenceDelay = DOTween.Sequence();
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
