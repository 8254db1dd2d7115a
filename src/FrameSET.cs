/*
 * Turns off vSync, because targetFrameRate only applies with vSyncCount at 0, and reapplies 60
 * whenever it changes.
 */
using UnityEngine;

public class FrameSET : MonoBehaviour {
    readonly int targetFrameRate = 60;

    void Start() {
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = targetFrameRate;
    }

    void Update() {
        if (Application.targetFrameRate != targetFrameRate) {
            Application.targetFrameRate = targetFrameRate;
        }
    }
}
