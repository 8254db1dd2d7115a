/*
 * Draws edge outlines by passing sensitivity and strength settings for colour, depth and normals
 * to a material from the hidden Outline shader, then blitting the camera image through it.
 * ExecuteInEditMode makes these callbacks also run in the editor, so the effect can be previewed
 * outside play mode.
 */
using UnityEngine;


[ExecuteInEditMode]

public class Outline : MonoBehaviour
{
    [SerializeField, Range(0.0f, 0.1f)]
    private float colorSensitivity = 0.1f;
    [SerializeField, Range(0.0f, 1.0f)]
    private float colorStrength = 1.0f;
    [SerializeField, Range(0.0f, 0.1f)]
    private float depthSensitivity = 0.1f;
    [SerializeField, Range(0.0f, 1.0f)]
    private float depthStrength = 1.0f;
    [SerializeField, Range(0.0f, 1.0f)]
    private float normalsSensitivity = 0.1f;
    [SerializeField, Range(0.0f, 1.0f)]
    private float normalsStrength = 1.0f;
    private Material _mat;

    private void Start ()
    {
    }

    private void Update ()
    {

    }

    private void OnEnable ()
    {
        Shader shader = Shader.Find("Hidden/Outline");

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
        _mat.SetFloat("_ColorSensitivity", colorSensitivity);
        _mat.SetFloat("_ColorStrength", colorStrength);
        _mat.SetFloat("_DepthSensitivity", depthSensitivity);
        _mat.SetFloat("_DepthStrength", depthStrength);
        _mat.SetFloat("_NormalsSensitivity", normalsSensitivity);
        _mat.SetFloat("_NormalsStrength", normalsStrength);
        // This sets the mode on the camera tagged MainCamera, which is not necessarily the camera
        // rendering this effect. It is reassigned on every render, so the depth-and-normals
        // texture stays requested even if other code changes the mode.
        Camera.main.depthTextureMode = DepthTextureMode.DepthNormals;

        Graphics.Blit(src, dst, _mat);
    }
}
