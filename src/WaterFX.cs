/*
 * Blits the camera image through a material from the hidden WaterFX shader, with no parameters set
 * from script. The material is created on enable and destroyed on disable, in play and edit mode.
 */
using UnityEngine;


[ExecuteInEditMode]

public class WaterFX : MonoBehaviour
{
    private Material _mat;

    private void Start ()
    {
    }

    private void Update ()
    {

    }

    private void OnEnable ()
    {
        Shader shader = Shader.Find("Hidden/WaterFX");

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
        Graphics.Blit(src, dst, _mat);
    }
}
