// Stand-in for the Unity engine: the scene of objects, their lifecycle, scenes and resources, done
// plainly so that the game's scripts run without Unity.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
  /// <summary>
  /// Keeps the scene as static lists of root transforms, each GameObject holding its components
  /// with its Transform first. Engine.Step runs a frame: it collects behaviours of active objects
  /// parent-first, calls Start once on each, then Update on those still active, then detaches
  /// objects queued by Destroy and, if LoadScene named a scene, clears the roots and runs that
  /// scene's registered layout. Lifecycle methods and messages are found by reflection.
  /// </summary>
  public class Object
  {
    public string name;

    /// <summary>
    /// The object stays in the hierarchy until the end of the current frame.
    /// </summary>
    public static void Destroy(Object obj)
    {
      // Only GameObjects can be destroyed here; a component throws an invalid cast, while Unity
      // also destroys components.
      Engine.destroyed.Add((GameObject)obj);
    }

    public static T Instantiate<T>(T original) where T : Object
    {
      // A component given as original makes the cast null and Clone throw, whereas Unity also
      // clones components.
      GameObject copy = (original as GameObject).Clone();
      copy.name += "(Clone)";
      return copy as T;
    }
  }

  public class GameObject : Object
  {
    public Transform transform;
    public bool activeSelf = true;
    List<Component> components = new List<Component>();

    public GameObject(string name)
    {
      this.name = name;
      transform = AddComponent<Transform>();
      Engine.roots.Add(transform);
    }

    public bool activeInHierarchy
    {
      get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
    }

    public T AddComponent<T>() where T : Component, new()
    {
      T component = new T();
      component.gameObject = this;
      components.Add(component);
      return component;
    }

    public T GetComponent<T>()
    {
      return components.OfType<T>().FirstOrDefault();
    }

    public T[] GetComponents<T>()
    {
      return components.OfType<T>().ToArray();
    }

    public void SetActive(bool value)
    {
      // No OnEnable or OnDisable is called here, unlike Unity.
      activeSelf = value;
    }

    /// <summary>
    /// Calls the named method, private or not, on each behaviour of an object still in the scene.
    /// </summary>
    public void SendMessage(string methodName, object value = null)
    {
      if (!Engine.roots.Contains(transform.root))
      {
        return;
      }
      // A method that no behaviour has is skipped silently, whereas Unity by default logs an
      // error.
      foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
      {
        behaviour.Call(methodName, value);
      }
    }

    internal GameObject Clone()
    {
      GameObject copy = new GameObject(name);
      copy.activeSelf = activeSelf;
      copy.transform.localPosition = transform.localPosition;
      copy.transform.localScale = transform.localScale;
      copy.transform.rotation = transform.rotation;
      foreach (Component component in components.Skip(1))
      {
        Component copied = component.Copy();
        copied.gameObject = copy;
        copy.components.Add(copied);
      }
      foreach (Transform child in transform)
      {
        Transform copiedChild = child.gameObject.Clone().transform;
        copiedChild.parent = copy.transform;
        copiedChild.localPosition = child.localPosition;
      }
      return copy;
    }
  }

  public class Component : Object
  {
    public GameObject gameObject;

    public Transform transform
    {
      get { return gameObject.transform; }
    }

    public T GetComponent<T>()
    {
      return gameObject.GetComponent<T>();
    }

    internal virtual Component Copy()
    {
      return (Component)MemberwiseClone();
    }
  }

  public class MonoBehaviour : Component
  {
    internal bool started;

    /// <summary>
    /// Message methods are private, so they are found by name.
    /// </summary>
    internal void Call(string methodName, object value = null)
    {
      MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      if (method != null)
      {
        method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
      }
    }
  }

  public class Transform : Component, IEnumerable
  {
    public Vector3 localPosition;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Quaternion rotation;
    Transform parentTransform;
    internal List<Transform> children = new List<Transform>();

    List<Transform> siblings
    {
      get { return parentTransform == null ? Engine.roots : parentTransform.children; }
    }

    /// <summary>
    /// Setting the parent keeps the world position.
    /// </summary>
    public Transform parent
    {
      get { return parentTransform; }
      set
      {
        Vector3 worldPosition = position;
        siblings.Remove(this);
        parentTransform = value;
        siblings.Add(this);
        position = worldPosition;
      }
    }

    public Vector3 position
    {
      // Only parent offsets are added, ignoring the parent rotation and scale that Unity applies.
      get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
      set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
    }

    public Transform root
    {
      get { return parentTransform == null ? this : parentTransform.root; }
    }

    public int childCount
    {
      get { return children.Count; }
    }

    public Transform GetChild(int index)
    {
      return children[index];
    }

    public Transform FindChild(string path)
    {
      return Find(path);
    }

    /// <summary>
    /// Finds "a/b" below this transform, or "/a/b" from the scene's roots.
    /// </summary>
    public Transform Find(string path)
    {
      List<Transform> level = children;
      if (path.StartsWith("/"))
      {
        level = Engine.roots;
        path = path.Substring(1);
      }
      Transform found = null;
      foreach (string part in path.Split('/'))
      {
        found = level.Find(t => t.gameObject.name == part);
        if (found == null)
        {
          return null;
        }
        level = found.children;
      }
      return found;
    }

    public IEnumerator GetEnumerator()
    {
      return children.ToList().GetEnumerator();
    }

    internal void Detach()
    {
      siblings.Remove(this);
      parentTransform = null;
    }
  }

  public class RectTransform : Transform
  {
  }

  /// <summary>
  /// The frame loop, which the start drives.
  /// </summary>
  public static class Engine
  {
    public static List<Transform> roots = new List<Transform>();
    internal static List<GameObject> destroyed = new List<GameObject>();

    /// <summary>
    /// The objects of the scene that are active in the hierarchy, parents before children.
    /// </summary>
    public static IEnumerable<GameObject> Active(IEnumerable<Transform> level)
    {
      foreach (Transform t in level.ToList())
      {
        if (t.gameObject.activeSelf)
        {
          yield return t.gameObject;
          foreach (GameObject child in Active(t.children))
          {
            yield return child;
          }
        }
      }
    }

    /// <summary>
    /// Runs one frame: Start for behaviours new to it, Update for all, then destroys and scene loads.
    /// </summary>
    public static void Step(float deltaTime)
    {
      Time.deltaTime = deltaTime;
      Time.time += deltaTime;
      List<MonoBehaviour> behaviours = Active(roots).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
      foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
      {
        behaviour.started = true;
        behaviour.Call("Start");
      }
      foreach (MonoBehaviour behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy))
      {
        behaviour.Call("Update");
      }
      foreach (GameObject gameObject in destroyed)
      {
        gameObject.transform.Detach();
      }
      destroyed.Clear();
      if (SceneManagement.SceneManager.loading != null)
      {
        roots.Clear();
        SceneManagement.SceneManager.layouts[SceneManagement.SceneManager.loading]();
        SceneManagement.SceneManager.loading = null;
      }
      Input.keysDown.Clear();
    }
  }

  public static class Resources
  {
    /// <summary>
    /// Prefabs and clips that the start registers by path.
    /// </summary>
    public static Dictionary<string, Object> assets = new Dictionary<string, Object>();

    public static Object Load(string path)
    {
      string file = Path.Combine(System.AppContext.BaseDirectory, "Resources", path);
      if (assets.ContainsKey(path))
      {
        return assets[path];
      }
      if (File.Exists(file + ".txt"))
      {
        return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".txt") };
      }
      if (File.Exists(file + ".png"))
      {
        return new Texture2D { name = Path.GetFileName(path) };
      }
      return null;
    }

    public static T Load<T>(string path) where T : Object
    {
      return Load(path) as T;
    }
  }

  public static class Application
  {
    public static bool quitting;

    public static void Quit()
    {
      // Only a flag is set; Unity would quit the player.
      quitting = true;
    }
  }

  public static class Debug
  {
    public static void Log(object message)
    {
      System.Console.WriteLine(message);
    }
  }
}

namespace UnityEngine.SceneManagement
{
  public static class SceneManager
  {
    /// <summary>
    /// How the start lays out each scene.
    /// </summary>
    public static Dictionary<string, System.Action> layouts = new Dictionary<string, System.Action>();
    internal static string loading;

    /// <summary>
    /// Takes effect at the end of the frame.
    /// </summary>
    public static void LoadScene(string sceneName)
    {
      loading = sceneName;
    }
  }
}
