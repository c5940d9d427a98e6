// Stand-in for TouchScript (not its maker's code): a tap gesture that the host taps instead of a touch screen.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class TapGesture : MonoBehaviour
    {
        public event EventHandler<EventArgs> Tapped;

        /// <summary>Host hook: one tap on the gesture. Raises Tapped only while the gesture is enabled and active.</summary>
        public void Tap()
        {
            if (isActiveAndEnabled)
                Tapped?.Invoke(this, EventArgs.Empty);
        }
    }
}
