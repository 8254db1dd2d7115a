// Stand-in for the Unity engine's rendering, audio and UI, written from what this game's scripts
// call: it is not the engine. It draws nothing; every shader is there; audio prints
// "play <clip name>" when a clip starts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Texture : Object { }

    public class Texture2D : Texture {
        /// <summary>
        /// Width and height are ignored in this stub, unlike Unity, where the texture is created at
        /// that size.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class RenderTexture : Texture {
        public RenderTexture(int width, int height, int depth) { }
    }

    public class Sprite : Object {
        public Bounds bounds { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
            var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit);
            return new Sprite { bounds = new Bounds(new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y), size) };
        }
    }

    public class SpriteRenderer : Component {
        public Sprite sprite;

        // Whether its bounds overlap Camera.main's view.
        public bool isVisible {
            get {
                var camera = Camera.main;
                if (!sprite || !camera || !gameObject.activeInHierarchy) return false;
                Vector3 scale = transform.lossyScale, extents = sprite.bounds.extents, offset = transform.position + sprite.bounds.center - camera.transform.position;
                return Math.Abs(offset.x) < camera.orthographicSize * camera.aspect + extents.x * Math.Abs(scale.x)
                    && Math.Abs(offset.y) < camera.orthographicSize + extents.y * Math.Abs(scale.y);
            }
        }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour {
        public RuntimeAnimatorController runtimeAnimatorController;
    }

    public enum DepthTextureMode { None, Depth, DepthNormals }

    public class Camera : Behaviour {
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);
        public DepthTextureMode depthTextureMode;

        public float aspect => Screen.width * rect.width / (Screen.height * rect.height);
        /// <summary>
        /// Unity's Camera.main is the first enabled camera tagged MainCamera; this stub ignores
        /// tags and takes the first enabled camera on any active object.
        /// </summary>
        public static Camera main => Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
    }

    public class Shader : Object {
        static readonly Dictionary<string, float> globals = new Dictionary<string, float>();

        /// <summary>
        /// In this stub any name gives a new shader, unlike Unity, which gives null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static void SetGlobalFloat(string name, float value) => globals[name] = value;
        public static float GetGlobalFloat(string name) => globals.TryGetValue(name, out var value) ? value : 0;
    }

    public class Material : Object {
        public Shader shader;
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }

        public void SetFloat(string name, float value) => properties[name] = value;
        public void SetInt(string name, int value) => properties[name] = value;
        public void SetVector(string name, Vector4 value) => properties[name] = value;
        public void SetTexture(string name, Texture value) => properties[name] = value;
    }

    public static class Graphics {
        /// <summary>
        /// Only a null material is rejected, and nothing is drawn, unlike Unity, which renders
        /// source into dest through the material.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) {
            if (!mat) throw new ArgumentNullException(nameof(mat));
        }
    }

    public class AudioClip : Object {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        double end = double.MinValue;

        public bool isPlaying => clip && Engine.now < end;

        public void Play() {
            end = Engine.now + clip.length;
            Console.WriteLine("play " + clip.name);
        }

        public void Stop() => end = double.MinValue;
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("play " + clip.name);
    }
}

namespace UnityEngine.UI {
    public class Slider : Behaviour {
        public float value;
    }

    public class Text : Behaviour {
        public string text;
    }

    public class Image : Behaviour {
        public Sprite sprite;
    }
}
