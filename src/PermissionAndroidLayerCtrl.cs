using UnityEngine;

/// <summary>
/// Asks for storage access once; the answer (1 allowed, 2 denied) is kept under PERMISSION_REQUEST.
/// </summary>
public class PermissionAndroidLayerCtrl : MonoBehaviour
{
    public void ShowRequestPermission()
    {
        gameObject.SetActive(true);
    }

    public void OnAllowClicked()
    {
        Answer(1);
    }

    public void OnDenyClicked()
    {
        Answer(2);
    }

    void Answer(int answer)
    {
        PlayerPrefs.SetInt(GameConst.PERMISSION_REQUEST, answer);
        gameObject.SetActive(false);
    }
}
