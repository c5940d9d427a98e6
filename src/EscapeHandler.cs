/*
 * Polls every frame for the Escape key and calls the handler assigned to EscapeHandling, only
 * logging when none is set; the most recently enabled component becomes the static instance.
 */
using UnityEngine;

public class EscapeHandler : MonoBehaviour
{
    public delegate void OnEscapeHandling();
    public OnEscapeHandling EscapeHandling;
    public static EscapeHandler instance;

    void OnEnable()
    {
        instance = this;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (EscapeHandling != null)
            {
                EscapeHandling();
            }
            else
            {
                Debug.Log("pause game");
            }
        }
    }
}
