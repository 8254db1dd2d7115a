using UnityEngine;

/// <summary>
/// Keeps the 16:9 layout by scaling root objects to the window aspect, and hides the cursor.
/// </summary>
public class CamRECT: MonoBehaviour {
    private float screenWidth = 16f; // 원하는 해상도가 정해짐
    private float screenHeight = 9f;

    private float targetAspect; // 원하는 비율도 정해짐
    private float windowAspect;
    private float scaleWidth;
    private float scaleHeight;

    private Object[] objects;

    private Camera cam;

    void Start() {
        Cursor.visible = false;

        cam = GetComponent<Camera>();

        // 16 / 9 ≈ 1.78.
        targetAspect = screenWidth / screenHeight; // 원하는 비율을 구함
        NewScale();
    }

    void Update() {
        if(Input.GetKeyDown(KeyCode.Tab)) {
            // Read before toggling, so the cursor shows only when leaving fullscreen.
            Cursor.visible = Screen.fullScreen;
            Screen.fullScreen = !Screen.fullScreen;
            NewScale(); // Fullscreen 전환시 Rect 변경
        }
    }

    void NewRect() {
        // 현재 윈도우 비율
        windowAspect = (float)Screen.width / (float)Screen.height;
        // 윈도우 비율과 원하는 비율의 상대적 크기 비율
        scaleHeight = windowAspect / targetAspect;

        // Example: a 4:3 window gives 1.33 / 1.78 = 0.75, so height 0.75 centred at y 0.125.
        if (scaleHeight < 1.0f) { // 윈도우 비율이 원하는 비율보다 작은 경우 = 윈도우 비율이 1보다 빈상태에서 1보다 작은경우
            Rect newRect = cam.rect;

            newRect.width = 1.0f;
            newRect.height = scaleHeight;
            newRect.x = 0;
            newRect.y = (1.0f - scaleHeight) / 2.0f;

            cam.rect = newRect;
        }
        else {
            scaleWidth = 1.0f / scaleHeight;
            
            Rect newRect = cam.rect;

            newRect.width = scaleWidth;
            newRect.height = 1.0f;
            newRect.x = (1.0f - scaleWidth) / 2.0f;
            newRect.y = 0;
            
            cam.rect = newRect;
        }
    }

    void NewScale() {
        windowAspect = (float)Screen.width / (float)Screen.height; // 현재 윈도우 비율
        // scaleHeight is 0 on the first call and 1 after it, so X is stretched on every call; e.g.
        // 2560x1080 gives X ≈ 1.33.
        if (scaleHeight <= 1.0f) {
            // 스케일 계산
            scaleWidth = windowAspect / targetAspect;
            scaleHeight = 1;
        }
        else {
            scaleWidth = 1;
            scaleHeight = windowAspect / targetAspect;
        }

        objects = FindObjectsOfType(typeof(GameObject));
        foreach (GameObject item in objects) {
            // Only root objects are scaled; children follow their parent.
            if (!item.transform.parent) {
                item.transform.localScale = new Vector3(scaleWidth, scaleHeight, item.transform.localScale.z);
            }
        }
    }
}
