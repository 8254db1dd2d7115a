using UnityEngine;

/// <summary>
/// Shakes by jittering the orthographic size rather than position.
/// </summary>
public class CamShake: MonoBehaviour {

    [HideInInspector] public float shakeDuration; // 흔들림 지속시간
    [HideInInspector] public float shakeAmount; // 흔들림 세기
    [HideInInspector] public float decreaseFactor; // 감소 속도

    float originalSize; // 원본 크기

    void Start() {
        shakeDuration = 0f;
        shakeAmount = 0f;
        decreaseFactor = 0f;
        originalSize = GetComponent<Camera>().orthographicSize;
    }

    void Update() {
        
    }

    void FixedUpdate() {
        // Duration drops by decreaseFactor per second of fixed time, so StartShake(1, .05, 1)
        // lasts about one second.
        if (shakeDuration > 0) {
            // 랜덤 방향 곱할 값, -1.0f~1.0f 사이
            float randomFactor = Random.Range(-1.0f, 1.0f);
            
            // 원근 조절
            GetComponent<Camera>().orthographicSize = originalSize - randomFactor * shakeAmount;
            
            // 흔들림 지속시간 감소
            shakeDuration -= decreaseFactor * Time.fixedDeltaTime;
        }
        else {
            // Runs every idle step, holding the size at its original value.
            EndShake();
        }
    }

    // 카메라 흔들림 함수
    public void StartShake(float _shakeDuration, float _shakeAmount, float _decreaseFactor) {
        // A weaker shake never overrides a running stronger one; an equal one restarts it.
        if (_shakeAmount >= shakeAmount) { // 받은 shakeAmount 값이 원래의 값보다 크면 받은 shakeAmount값으로 변경
            shakeDuration = _shakeDuration;
            shakeAmount = _shakeAmount;
            decreaseFactor = _decreaseFactor;
            
            GetComponent<Camera>().orthographicSize = originalSize;
        }
    }
    
    public void EndShake() {
        shakeDuration = 0;
        shakeAmount = 0;
        decreaseFactor = 0;
        
        GetComponent<Camera>().orthographicSize = originalSize;
    }
}
