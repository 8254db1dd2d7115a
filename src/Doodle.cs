/*
 * Applies a hand-drawn wobble effect to a camera image. Its serialized offset, frame timing, noise
 * scale, alpha and intensity settings, plus unscaled time, are copied each frame to a material
 * built from the hidden Doodle shader, and the source is blitted through it. The material is
 * created in OnEnable and destroyed in OnDisable, so rendering relies on OnEnable having run
 * first.
 */
using UnityEngine;

public class Doodle : MonoBehaviour
{
    [SerializeField, Range(0.0f, 0.01f)]
    private float maxOffset = 0.005f;
    [SerializeField, Range(0.01f, 1.0f)]
    private float frameTime = 0.2f;
    [SerializeField, Range(1, 20)]
    private int frameCount = 6;
    [SerializeField, Range(0.0f, 20.0f)]
    private float noiseScaleX = 6.0f;
    [SerializeField, Range(0.0f, 20.0f)]
    private float noiseScaleY = 8.0f;
    [SerializeField, Range(0.0f, 1.0f)]
    private float alpha = 1.0f;
    [SerializeField, Range(0.0f, 1.0f)]
    private float intensity = 1.0f;
    private Material _mat;

    private void Start ()
    {
    }

    private void Update ()
    {

    }

    private void OnEnable ()
    {
        Shader shader = Shader.Find("Hidden/Doodle");

        // Unity's overloaded null check treats a destroyed material as null, so after OnDisable a
        // later enable builds a fresh one.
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
        // Unscaled time keeps advancing while Time.timeScale is zero, so the wobble still animates
        // when the game is paused.
        _mat.SetFloat("_UnscaledTime", Time.unscaledTime);
        // One offset value fills both axes, so the horizontal and vertical maximum offsets are
        // always equal.
        _mat.SetVector("_DoodleMaxOffset", new Vector2(maxOffset, maxOffset));
        _mat.SetFloat("_DoodleFrameTime", frameTime);
        _mat.SetInt("_DoodleFrameCount", frameCount);
        _mat.SetVector("_DoodleNoiseScale", new Vector2(noiseScaleX, noiseScaleY));
        _mat.SetFloat("_Alpha", alpha);
        _mat.SetFloat("_Intensity", intensity);
        Graphics.Blit(src, dst, _mat);
    }
}
