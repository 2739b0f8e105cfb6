// The start: does the engine's part for the game's scripts on the stand-in in stubs/UnityEngine.
// It lays out the two scenes and the StuffItem prefab, turns typed commands into mouse and keyboard
// input, and prints what a player would see and hear.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Runs a console session over the game. The main menu is opened and printed, then each input line
// is read as one command, handed to Play, and followed by a fresh readout. Play turns each command
// into the messages and input flags the scripts expect, and steps the engine by fixed frames. Play
// keeps the hovered object and an item counter between commands; Open resets both, along with the
// scene roots and the started sounds.
Play.Open("MainMenu");
System.Console.WriteLine(Play.Readout());
string line;
// Quitting is checked before reading, so once the exit button has been clicked no further line is
// read.
while (!Application.quitting && (line = System.Console.ReadLine()) != null)
{
  System.Console.WriteLine("> " + line);
  string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
  bool known = false;
  // The seconds parse as a float, so "wait 0.5" runs 25 frames of Frame.
  if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out float seconds))
  {
    known = Play.Wait(seconds);
  }
  else if (words.Length == 2 && words[0] == "key" && System.Enum.TryParse(words[1], true, out KeyCode key))
  {
    known = Play.Key(key);
  }
  else if (words.Length == 2 && words[0] == "click")
  {
    known = Play.Click(words[1]);
  }
  else if (words.Length == 2 && words[0] == "hover")
  {
    known = Play.Hover(words[1]);
  }
  else if (words.Length == 4 && words[0] == "drag" && words[2] == "to")
  {
    known = Play.Drag(words[1], words[3]);
  }
  // A command that was not recognised, or whose name Play could not act on, gets a notice before
  // the usual readout.
  System.Console.WriteLine((known ? "" : "unknown command or name: " + line + "\n") + Play.Readout());
}

/// <summary>
/// Lays out the scenes and delivers input as the engine would; the tests play through it too.
/// </summary>
public static class Play
{
  /// <summary>
  /// One simulated frame, in seconds; every command moves time on only in whole multiples of it.
  /// </summary>
  public const float Frame = 0.02f;
  /// <summary>
  /// This order also sets each ListItem's myId, counting from 1.
  /// </summary>
  static string[] shelfIds = { "stone", "water", "coal", "ice", "sand" };
  /// <summary>
  /// Only these names can appear on the readout's shows line.
  /// </summary>
  static string[] panels = { "panelButtons", "panelCredits", "gameOver", "explosion" };
  /// <summary>
  /// Maps each menu button name to the message MainMenu receives when that button is clicked.
  /// </summary>
  static Dictionary<string, string> menuButtons = new Dictionary<string, string> { { "start", "StartGame" }, { "credits", "ClickedCredits" }, { "back", "ClickedTeam" }, { "exit", "ExitGame" } };
  static GameObject hovered;
  /// <summary>
  /// One counter for every item kind, so names run stone1, water2, coal3 in the order the items are
  /// first seen. Open sets it back to 0.
  /// </summary>
  static int itemCount;

  /// <summary>
  /// Lays out the scene afresh and runs its first frame.
  /// </summary>
  public static void Open(string scene)
  {
    // Registration runs on the first call, when no layouts exist yet.
    if (!SceneManager.layouts.ContainsKey(scene))
    {
      Register();
    }
    // Clearing the roots removes the previous scene before the new layout is built.
    Engine.roots.Clear();
    AudioSource.started.Clear();
    hovered = null;
    itemCount = 0;
    SceneManager.LoadScene(scene);
    // The scene gets one Step here and one more through Wait, so two frames have run before Open
    // returns.
    Engine.Step(Frame);
    Wait(Frame);
  }

  public static bool Wait(float seconds)
  {
    // The half-frame margin absorbs rounding in the summed float. Wait(0.1) compares against 0.09
    // and runs 5 steps, at times 0 to 0.08. Zero or negative seconds run no frame.
    for (float time = 0; time < seconds - Frame / 2; time += Frame)
    {
      if (hovered != null)
      {
        // The hovered object hears OnMouseOver before each step, as it would under a resting
        // mouse.
        hovered.SendMessage("OnMouseOver");
      }
      Engine.Step(Frame);
    }
    return true;
  }

  public static bool Key(KeyCode key)
  {
    Input.keysDown.Add(key);
    // The key's frame and the next, in which a scene that it loads starts.
    return Wait(2 * Frame);
  }

  /// <summary>
  /// Leaves the object the mouse was on and enters this one, for one frame.
  /// </summary>
  public static bool Hover(string name)
  {
    GameObject target = Find(name);
    if (target == null)
    {
      return false;
    }
    if (hovered != null)
    {
      // Exit is sent even when the same object is hovered again, so that object gets an exit
      // followed by an enter.
      hovered.SendMessage("OnMouseExit");
    }
    hovered = target;
    target.SendMessage("OnMouseEnter");
    return Wait(Frame);
  }

  /// <summary>
  /// A menu button works only while its panel shows; anything else is entered, pressed and released.
  /// </summary>
  public static bool Click(string name)
  {
    // Finding the MainMenu object selects the menu scene's rules.
    GameObject menu = Find("MainMenu");
    if (menu != null)
    {
      // Unlike Find, both checks here are exact and case-sensitive, and the button must be among
      // the active objects.
      if (!menuButtons.ContainsKey(name) || !Engine.Active(Engine.roots).Any(g => g.name == name))
      {
        return false;
      }
      menu.SendMessage("PlayClick");
      menu.SendMessage(menuButtons[name]);
      return Wait(2 * Frame);
    }
    // Outside the menu, a click is a hover frame, a press frame and a release frame.
    if (!Hover(name))
    {
      return false;
    }
    Press();
    Input.mouseHeld = false;
    return Wait(Frame);
  }

  /// <summary>
  /// Picks the item up, carries it until it touches the microwave or the sell box, and lets go.
  /// </summary>
  public static bool Drag(string item, string target)
  {
    GameObject drop = Find(target);
    // The plain word "table" must match no object and means letting go away from any drop; any
    // other target must name an object. The check is case-sensitive, so "Table" is treated as an
    // object name.
    if ((drop == null) != (target == "table") || !Hover(item))
    {
      return false;
    }
    Press();
    if (drop != null)
    {
      // The touch begins while the mouse is still held, so the release frame below runs with the
      // item over the drop; the touch ends only after that frame.
      drop.SendMessage("OnCollisionEnter2D", new Collision2D());
    }
    Input.mouseHeld = false;
    Wait(Frame);
    if (drop != null)
    {
      drop.SendMessage("OnCollisionExit2D", new Collision2D());
    }
    return Wait(Frame);
  }

  /// <summary>
  /// Steps no frame, but Items renames any new clones as a side effect.
  /// </summary>
  public static string Readout()
  {
    List<GameObject> scene = Engine.Active(Engine.roots).ToList();
    List<string> lines = new List<string>();
    lines.Add("texts: " + string.Join(" | ", scene.Select(g => g.GetComponent<Text>()).Where(t => t != null).Select(t => t.gameObject.name + " " + t.text)));
    lines.Add("shows: " + string.Join(", ", scene.Where(g => panels.Contains(g.name)).Select(g => g.name)));
    // The microwave, shelf and item lines appear only when a Microwave is active, as in the game
    // scene.
    Microwave microwave = scene.Select(g => g.GetComponent<Microwave>()).FirstOrDefault(m => m != null);
    if (microwave != null)
    {
      lines.Add("microwave: door " + (microwave.doorOpenObject.gameObject.activeSelf ? "open" : "closed") + (microwave.isRunning ? ", running" : ", idle"));
      lines.Add("shelf: " + string.Join(", ", scene.Select(g => g.GetComponent<ListItem>()).Where(l => l != null).Select(l => l.gameObject.name + " x" + l.amount)));
      foreach (StuffItem item in Items())
      {
        lines.Add((item.transform.root == microwave.transform ? "plate: " : "table: ") + item.gameObject.name + " " + item.myName + " earth " + item.earthValue + " water " + item.waterValue + " fire " + item.fireValue + " texture " + item.GetComponent<MeshRenderer>().material.mainTexture.name);
      }
    }
    lines.Add("sounds: " + string.Join(", ", AudioSource.started.Select(c => c.name)));
    // Clearing after printing means each started sound shows up in one readout only.
    AudioSource.started.Clear();
    // Only sources that are playing and audible count, so a music layer at volume 0 is left out.
    lines.Add("music: " + string.Join(", ", scene.Where(g => g.name == "GameLogic" || g.name == "music").SelectMany(g => g.GetComponents<AudioSource>()).Where(a => a.isPlaying && a.volume > 0).Select(a => a.clip.name)));
    return string.Join("\n", lines);
  }

  /// <summary>
  /// The items on the table and the plate, each named as the commands take it.
  /// </summary>
  public static List<StuffItem> Items()
  {
    List<StuffItem> items = Engine.Active(Engine.roots).Select(g => g.GetComponent<StuffItem>()).Where(s => s != null).ToList();
    // Only clones not yet renamed are touched, so an item keeps the first name it was given.
    foreach (StuffItem item in items.Where(s => s.gameObject.name.EndsWith("(Clone)")))
    {
      item.gameObject.name = item.myName.ToLower() + ++itemCount;
    }
    return items;
  }

  public static GameObject Find(string name)
  {
    // Renaming first lets a freshly bought item be found by its new name at once.
    Items();
    // Matching ignores case, so "microwave" finds Microwave. Only objects carrying a MonoBehaviour
    // can be found.
    return Engine.Active(Engine.roots).FirstOrDefault(g => g.GetComponent<MonoBehaviour>() != null && string.Equals(g.name, name, System.StringComparison.OrdinalIgnoreCase));
  }

  static void Press()
  {
    // Held is set before the down message, so a script that reads the mouse in OnMouseDown sees it
    // held. hovered must already be set, which both callers ensure by calling Hover first.
    Input.mouseHeld = true;
    Input.keysDown.Add(KeyCode.Mouse0);
    hovered.SendMessage("OnMouseDown");
    Wait(Frame);
  }

  static void Register()
  {
    GameObject prefab = new GameObject("StuffItem");
    prefab.AddComponent<StuffItem>();
    prefab.AddComponent<MeshRenderer>();
    prefab.AddComponent<AudioSource>().clip = Clip("pickup", 0.3f);
    // A prefab belongs to no scene.
    Engine.roots.Remove(prefab.transform);
    Resources.assets["StuffItem"] = prefab;
    SceneManager.layouts["MainMenu"] = LayOutMenu;
    SceneManager.layouts["Game"] = LayOutGame;
  }

  static void LayOutMenu()
  {
    MainMenu menu = Make("MainMenu").AddComponent<MainMenu>();
    menu.gameObject.AddComponent<AudioSource>();
    menu.imageLogo = Make("logo").AddComponent<Image>();
    menu.panelButtons = Make("panelButtons", null, false);
    menu.panelCredits = Make("panelCredits", null, false);
    foreach (string button in new[] { "start", "credits", "exit" })
    {
      Make(button, menu.panelButtons.transform);
    }
    Make("back", menu.panelCredits.transform);
    menu.musicSource = Make("music").AddComponent<AudioSource>();
    menu.musicSource.clip = Clip("menumusic", 600);
    menu.blip = Clip("blip", 0.1f);
    menu.microwaveAlchemist = Clip("intro", 3);
  }

  static void LayOutGame()
  {
    GameLogic gameLogic = Make("GameLogic").AddComponent<GameLogic>();
    foreach (string layer in new[] { "microwaveingame1", "microwaveingame2" })
    {
      gameLogic.gameObject.AddComponent<AudioSource>().clip = Clip(layer, 600);
    }
    gameLogic.gameOver = Make("gameOver");
    gameLogic.elementsCanvas = Make("elementsCanvas").AddComponent<Canvas>();
    foreach (string text in new[] { "earth", "water", "fire", "money" })
    {
      Make(text, gameLogic.elementsCanvas.transform).AddComponent<Text>();
    }
    Transform canvas = Make("Canvas").transform;
    Make("rank", canvas).AddComponent<Text>();
    Make("microcost", canvas).AddComponent<Text>().text = "$ 1";
    Microwave microwave = Make("Microwave").AddComponent<Microwave>();
    microwave.gameObject.AddComponent<AudioSource>();
    microwave.gameLogic = gameLogic;
    microwave.audioExplode = Clip("explode", 1);
    microwave.audioPling = Clip("pling", 1);
    microwave.madeGold = Clip("madegold", 1);
    microwave.doorOpenObject = Make("doorOpen").transform;
    microwave.doorClosedObject = Make("doorClosed", null, false).transform;
    microwave.knobObject = Make("knob").transform;
    microwave.explosion = Make("Explosion").AddComponent<Explosion>();
    microwave.explosion.smoke = microwave.explosion.gameObject.AddComponent<ParticleSystem>();
    microwave.explosion.myLight = Make("explosion", microwave.explosion.transform, false).AddComponent<Light>();
    Make("SellBox").AddComponent<SellBox>().gameObject.AddComponent<AudioSource>().clip = Clip("sell", 1);
    Make("CenterOfTable");
    Make("MicroWaveButton").AddComponent<MicroWaveButton>().microwave = microwave;
    Transform shelf = Make("Shelf").AddComponent<ItemRestocker>().transform;
    // Ids count from 1 in shelf order, matching the positions of these items in GameLogic.items,
    // where Ash is at 0.
    for (int i = 1; i <= shelfIds.Length; i++)
    {
      ListItem listItem = Make(shelfIds[i - 1], shelf).AddComponent<ListItem>();
      listItem.myId = i;
      listItem.gameObject.AddComponent<AudioSource>();
      listItem.gameObject.AddComponent<MeshRenderer>();
      listItem.buyStuffAudio = Clip("buy", 0.5f);
      listItem.buyStuffFailedAudio = Clip("buyfailed", 0.5f);
      listItem.blipp = Clip("blipp", 0.1f);
      Make("Amountbar", listItem.transform);
    }
    Make("Main Camera").AddComponent<Camera>();
    GameObject candle = Make("Candle");
    candle.AddComponent<Light>();
    candle.AddComponent<CandleFlame>();
    candle.AddComponent<SpriteRenderer>();
    candle.AddComponent<RenderOrder>();
  }

  static GameObject Make(string name, Transform parent = null, bool active = true)
  {
    GameObject made = new GameObject(name);
    made.transform.parent = parent;
    made.SetActive(active);
    return made;
  }

  static AudioClip Clip(string name, float length)
  {
    return new AudioClip { name = name, length = length };
  }
}
