/*
 * Overlays scan lines by giving the hidden Scanlines shader an assigned texture, a blend strength
 * and an integer size each frame, then blitting the camera image through that material. It also
 * runs in edit mode.
 */
using UnityEngine;


[ExecuteInEditMode]
public class Scanlines : MonoBehaviour
{
    public Texture2D scanlineTex;
    [SerializeField, Range(0f, 1f)]
    private float strength = 0.2f;
    [SerializeField, Range(1, 10)]
    private int size = 4;
    private Material _mat;

    private void Start ()
    {
    }

    private void Update ()
    {

    }

    private void OnEnable ()
    {
        Shader shader = Shader.Find("Hidden/Scanlines");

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
        // The public texture field has no default, so an unassigned texture is passed through as
        // null.
        _mat.SetTexture("_ScanlineTex", scanlineTex);
        _mat.SetFloat("_Strength", strength);
        _mat.SetInt("_Size", size);

        Graphics.Blit(src, dst, _mat);
    }
}
