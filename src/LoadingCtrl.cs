/*
 * Drives a loading screen's progress bar, percent text, status message and retry button.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoadingCtrl : MonoBehaviour
{
    #region ProgressBar

    [Header("ProgressBar")]
    public RectTransform progressBar;
    public Image progressBarValue;
    public Text progressBarValuePercent;
    public Text progressBarMessage;

    [Space]
    public Button btnRetry;

    #endregion

    private float lastValueProgressValue;

    public void ShowProgressLoading(float value)
    {
        // Only a larger value is shown, so the bar never moves backwards; for example, 0.5
        // animates the fill over one second and shows "Loading...50%".
        if(lastValueProgressValue < value)
        {
            progressBarValue.DOFillAmount(value, 1f).Play();
            lastValueProgressValue = value;
            progressBarValuePercent.text = "Loading..." + (value*100) + "%";
        }
    }

    public void ShowMessageLoading(bool isProcessing, string textInfo)
    {
        // The retry button is visible only while nothing is processing.
        btnRetry.gameObject.SetActive(!isProcessing);
        progressBarMessage.text = textInfo;
    }

}
