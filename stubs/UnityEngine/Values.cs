// Stand-in for the Unity engine: values, input, time, chance and the components that the game's
// scripts use, done plainly; nothing is drawn and nothing sounds.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
  public struct Vector3
  {
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z)
    {
      this.x = x;
      this.y = y;
      this.z = z;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b)
    {
      return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static Vector3 operator -(Vector3 a, Vector3 b)
    {
      return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }
  }

  public struct Quaternion
  {
    public Vector3 eulerAngles;

    public static Quaternion Euler(float x, float y, float z)
    {
      return new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }
  }

  public struct Color
  {
    public float r;
    public float g;
    public float b;
    public float a;

    public Color(float r, float g, float b, float a)
    {
      this.r = r;
      this.g = g;
      this.b = b;
      this.a = a;
    }
  }

  public static class Mathf
  {
    public const float PI = (float)System.Math.PI;

    public static int Clamp(int value, int min, int max)
    {
      return System.Math.Clamp(value, min, max);
    }

    public static float Clamp(float value, float min, float max)
    {
      return System.Math.Clamp(value, min, max);
    }

    public static int RoundToInt(float value)
    {
      return (int)System.Math.Round(value);
    }

    public static int Abs(int value)
    {
      return System.Math.Abs(value);
    }

    public static float Ceil(float value)
    {
      return (float)System.Math.Ceiling(value);
    }

    public static float Cos(float value)
    {
      return (float)System.Math.Cos(value);
    }

    public static float Sin(float value)
    {
      return (float)System.Math.Sin(value);
    }
  }

  public static class Random
  {
    static System.Random random = new System.Random();

    public static float value
    {
      // Gives values in [0, 1), never 1, whereas Unity's Random.value can also return 1.
      get { return (float)random.NextDouble(); }
    }

    public static void InitState(int seed)
    {
      random = new System.Random(seed);
    }

    /// <summary>
    /// The upper bound is excluded.
    /// </summary>
    public static int Range(int min, int max)
    {
      return min < max ? random.Next(min, max) : min;
    }

    public static float Range(float min, float max)
    {
      // Because value never reaches 1, max is never returned, whereas Unity's float Range includes
      // max.
      return min + value * (max - min);
    }
  }

  public enum KeyCode
  {
    Return, Escape, Space, Mouse0, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
  }

  /// <summary>
  /// The start sets what the mouse and keyboard do; keys count as down for one frame.
  /// </summary>
  public static class Input
  {
    public static Vector3 mousePosition;
    public static bool mouseHeld;
    public static List<KeyCode> keysDown = new List<KeyCode>();

    public static bool anyKeyDown
    {
      get { return keysDown.Count > 0; }
    }

    public static bool GetKeyDown(KeyCode key)
    {
      return keysDown.Contains(key);
    }

    public static bool GetMouseButton(int button)
    {
      // Ignores the button number: every button reads the same held flag, whereas Unity reports
      // each button separately.
      return mouseHeld;
    }
  }

  public static class Time
  {
    public static float deltaTime;
    public static float time;
  }

  public class Camera : Component
  {
    public float pixelsPerUnit = 100;

    public static Camera main
    {
      get { return Engine.Active(Engine.roots).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
    }

    /// <summary>
    /// Orthographic: screen pixels from the camera's position, at the given depth.
    /// </summary>
    public Vector3 ScreenToWorldPoint(Vector3 point)
    {
      return new Vector3(transform.position.x + point.x / pixelsPerUnit, transform.position.y + point.y / pixelsPerUnit, point.z);
    }
  }

  public class AudioClip : Object
  {
    public float length;
  }

  /// <summary>
  /// Has no speaker: it keeps what started and plays while a clip has time left.
  /// </summary>
  public class AudioSource : Component
  {
    public static List<AudioClip> started = new List<AudioClip>();
    public AudioClip clip;
    public float volume = 1;
    float endTime;

    public bool isPlaying
    {
      get { return Time.time < endTime; }
    }

    public void Play()
    {
      PlayOneShot(clip);
    }

    public void PlayOneShot(AudioClip audioClip)
    {
      started.Add(audioClip);
      endTime = System.Math.Max(endTime, Time.time + audioClip.length);
    }
  }

  public class TextAsset : Object
  {
    public string text;
  }

  public class Texture2D : Object
  {
  }

  public class Material : Object
  {
    public Texture2D mainTexture;
  }

  public class MeshRenderer : Component
  {
    public bool enabled = true;
    public Material material = new Material();

    internal override Component Copy()
    {
      MeshRenderer copy = (MeshRenderer)base.Copy();
      copy.material = new Material { mainTexture = material.mainTexture };
      return copy;
    }
  }

  public class SpriteRenderer : Component
  {
    public int sortingOrder;
  }

  public class Light : Component
  {
    public float intensity = 1;
  }

  public class ParticleSystem : Component
  {
    /// <summary>
    /// Emits nothing in this stub, whereas Unity's Play starts the particle system.
    /// </summary>
    public void Play()
    {
    }
  }

  public class Canvas : Component
  {
  }

  public class Collision2D
  {
  }
}

namespace UnityEngine.UI
{
  public class Text : Component
  {
    public string text;
  }

  public class Image : Component
  {
    public Color color;
  }
}
