/*
 * Shows or hides a UI camera object through a static Instance that is set in Awake.
 */
using UnityEngine;

public class MainCameraUICtrl : MonoBehaviour
{
    public GameObject cameraObj;

    private static MainCameraUICtrl instance;
    public static MainCameraUICtrl Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        // Each Awake overwrites instance, so the component that woke last wins.
        instance = this;
    }

    public void Show()
    {
        cameraObj.SetActive(true);
    }

    public void Hide()
    {
        cameraObj.SetActive(false);
    }
}
