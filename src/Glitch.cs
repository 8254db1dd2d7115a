/*
 * Drives a glitch effect from the keyboard and renders it through the hidden Glitch shader. Each
 * frame, Update overwrites the four strength fields from input, replacing any values set in the
 * inspector or through the public properties. OnRenderImage then turns those strengths into shader
 * vectors and blits the camera image through the material. The material lives from OnEnable to
 * OnDisable, while the vertical jump phase accumulates across frames in a field.
 */
using UnityEngine;

public class Glitch : MonoBehaviour
{
    [SerializeField, Range(0.0f, 1.0f)]
    private float _scanLineJitter;

    [SerializeField, Range(0.0f, 1.0f)]
    private float _verticalJump;

    [SerializeField, Range(0.0f, 1.0f)]
    private float _horizontalShake;

    [SerializeField, Range(0.0f, 1.0f)]
    private float _colorDrift;

    private Material _mat;

    private float _verticalJumpTime;

    public float scanLineJitter
    {
        get { return _scanLineJitter; }
        set { _scanLineJitter = value; }
    }

    public float verticalJump
    {
        get { return _verticalJump; }
        set { _verticalJump = value; }
    }

    public float horizontalShake
    {
        get { return _horizontalShake; }
        set { _horizontalShake = value; }
    }

    public float colorDrift
    {
        get { return _colorDrift; }
        set { _colorDrift = value; }
    }

    private void Start ()
    {
    }

    /// <summary>
    /// Holding Return together with a Horizontal axis input gives scan-line jitter and colour
    /// drift. Return alone gives vertical jump and horizontal shake. Releasing Return zeroes all
    /// four.
    /// </summary>
    private void Update ()
    {
        if (Input.GetKey(KeyCode.Return))
        {
            if (Input.GetButton("Horizontal"))
            {
                scanLineJitter = 0.25f;
                verticalJump = 0.0f;
                horizontalShake = 0.0f;
                colorDrift = 0.05f;
            }
            else
            {
                scanLineJitter = 0.0f;
                verticalJump = 0.025f;
                horizontalShake = 0.01f;
                colorDrift = 0.0f;
            }
        }
        else
        {
            scanLineJitter = 0.0f;
            verticalJump = 0.0f;
            horizontalShake = 0.0f;
            colorDrift = 0.0f;
        }

    }

    private void OnEnable ()
    {
        Shader shader = Shader.Find("Hidden/Glitch");

        if (_mat == null)
        {
            _mat = new Material(shader);
        }
    }

    private void OnDisable ()
    {
        if (_mat != null)
        {
            DestroyImmediate(_mat);
        }
    }

    private void OnRenderImage (RenderTexture src, RenderTexture dst)
    {
        // The phase advances by 11.3 times the jump strength per second, so it grows 0.2825 per
        // second at 0.025. At zero strength it stops advancing but keeps its value.
        _verticalJumpTime += Time.deltaTime * _verticalJump * 11.3f;

        // Stronger jitter lowers the threshold, and the cubed term raises the displacement. At
        // 0.25: threshold = clamp01(1 − 0.3) = 0.7, displacement = 0.002 + 0.015625 × 0.05 ≈
        // 0.00278. At zero, the threshold is 1 and the displacement is 0.002.
        float sthresh = Mathf.Clamp01(1.0f - _scanLineJitter * 1.2f);
        float scl = 0.002f + Mathf.Pow(_scanLineJitter, 3) * 0.05f;
        _mat.SetVector("_ScanLineJitter", new Vector2(scl, sthresh));

        Vector2 vj = new Vector2(_verticalJump, _verticalJumpTime);
        _mat.SetVector("_VerticalJump", vj);

        _mat.SetFloat("_HorizontalShake", _horizontalShake * 0.2f);

        // The drift amount is scaled down, so 0.05 becomes 0.002. The second component is scaled
        // game time times a constant, so it freezes when timeScale is zero.
        Vector2 cd = new Vector2(_colorDrift * 0.04f, Time.time * 606.11f);
        _mat.SetVector("_ColorDrift", cd);

        Graphics.Blit(src, dst, _mat);
    }
}
