/*
 * Two full-screen image effects, each running the camera image through its own hidden shader
 * material. Each creates the material in OnEnable and destroys it in OnDisable, and on every
 * rendered frame writes the _color and _gamma globals, binds its textures and blits source to
 * destination.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Chromatic : MonoBehaviour
{
    [SerializeField, Range(0f, 1f)]
    private int night_day = 1;
    [SerializeField, Range(0f, 6f)]
    private int color = 6;
    [SerializeField, Range(0f, 1f)]
    private float gamma = 1f;

    public Texture LookupTexture;
    /// <summary>
    /// OnRenderImage uses this without a null check, so OnEnable must have run first.
    /// </summary>
    private Material _mat;

    void Start()
    {
    }

    void Update()
    {
    }

    void OnEnable()
    {
        var shader = Shader.Find("Hidden/Chromatic");

        if (_mat == null)
        {
            _mat = new Material(shader);
        }
    }

    void OnDisable()
    {
        if (_mat != null)
        {
            // DestroyImmediate is needed because the component also runs in edit mode, where
            // deferred Destroy is not allowed.
            DestroyImmediate(_mat);
        }
    }

    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        // color / 14 spans 0 to about 0.43 and night_day adds 0 or 0.5, so the two never overlap;
        // e.g. 6 and 1 give about 0.93.
        // Global value shared with Dithering; whichever renders last in a frame sets it.
        Shader.SetGlobalFloat("_color", color / 14f + night_day / 2f);

        Shader.SetGlobalFloat("_gamma", gamma);

        _mat.SetTexture("_PaletteTex", LookupTexture);

        Graphics.Blit(src, dst, _mat);
    }
}

[ExecuteInEditMode]
public class Dithering : MonoBehaviour
{
    [Range(0, 1)]
    public int night_day = 1;
    [Range(0, 6)]
    public int color = 6;
    [Range(0f, 1f)]
    public float gamma = 1f;
    public Texture2D ditherTex;
    public Texture2D rampTex;
    private Material _mat;

    void Start()
    {
    }

    void Update()
    {
    }

    private void OnEnable()
    {
        Shader shader = Shader.Find("Hidden/Dithering");

        if (_mat == null)
        {
            _mat = new Material(shader);
        }
    }

    private void OnDisable()
    {
        if (_mat != null)
        {
            DestroyImmediate(_mat);
        }
    }

    private void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        // Same encoding as Chromatic; e.g. color 3 with night_day 0 gives about 0.21.
        Shader.SetGlobalFloat("_color", color / 14f + night_day / 2f);

        Shader.SetGlobalFloat("_gamma", gamma);

        // Textures are rebound every frame, so swapping them in the Inspector takes effect at
        // once.
        _mat.SetTexture("_NoiseTex", ditherTex);
        _mat.SetTexture("_ColorRampTex", rampTex);

        Graphics.Blit(src, dst, _mat);
    }
}
