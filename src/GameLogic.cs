/*
 * Holds the game state that the shop, microwave, item and sell-box scripts read and write: money,
 * rank, the item table, and flags for what the mouse is over or holding. Start loads the item
 * table from a tab-separated resource, finds the UI texts and the microwave, and starts every
 * audio source with only the in-game track audible. Update shows the money, ends the game at zero
 * and returns to the menu on a key. The two audio switches mute one group of tracks and raise the
 * other.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameLogic : MonoBehaviour
{
  /// <summary>
  /// Rank titles indexed by currentRank; the microwave clamps the index, so ranks past the end keep
  /// showing the last title.
  /// </summary>
  public string[] ranks = { "Cottar", "Cottager", "Ditcher", "Scullion", "Baker", "Janitor", "Cordwainer", "Blacksmith", "Carpenter", "Vassal", "Jester", "Minstrel", "Serf", "Porter", "Armorer", "Barber", "Fletcher", "Atilliator", "Candlemaker", "Constable", "Gardener", "Steward", "Apothecary", "Harker", "Reeve", "Bailiff", "Marshal", "Squire", "Knight", "Physician", "Astrologer", "Alchemist", "Alchemist supreme" };
    
  private bool gameIsOver = false;
  public bool mouseIsBusy = false;
  public bool mouseIsOverSellArea = false;
  public bool mouseIsOverMicrowave = false;

  public Microwave microwave;

  public GameObject gameOver;

  public int money = 73;

  public Canvas elementsCanvas;
  public Text earth;
  public Text water;
  public Text fire;
  public Text moneyText;

  public int currentRank = 0;

  public List<Stuff> items = new List<Stuff>();

  // Use this for initialization
  void Start()
  {
    gameOver.SetActive(false);

    Transform rankTransform = transform.Find("/Canvas").transform.Find("rank");
    rankTransform.GetComponent<Text>().text = ranks[0];

    parseItemData("objectvalues");
    earth = elementsCanvas.transform.Find("earth").GetComponent<Text>();
    water = elementsCanvas.transform.Find("water").GetComponent<Text>();
    fire = elementsCanvas.transform.Find("fire").GetComponent<Text>();
    moneyText = elementsCanvas.transform.Find("money").GetComponent<Text>();
    microwave = transform.Find("/Microwave").GetComponent<Microwave>();
    // Every source starts now so that later switches only change volume; all but the in-game track
    // start muted.
    AudioSource[] asArray = gameObject.GetComponents<AudioSource>();
    foreach (AudioSource audio in asArray)
    {
      if (audio.clip.name.Equals("microwaveingame1"))
      {
        audio.Play();
      }
      else
      {
        audio.volume = 0;
        audio.Play();
      }
    }
  }

  // Update is called once per frame
  void Update()
  {
    moneyText.text = "$ " + money;
    // This is checked before the money test, so a key press returns to the menu only from a frame
    // after the game-over screen appeared.
    if(gameIsOver && Input.anyKeyDown)
    {
      SceneManager.LoadScene("MainMenu");
    }
    
    if(money <= 0)
    {
      gameOver.SetActive(true);
      gameIsOver = true;
    }
    
    if(Input.GetKeyDown(KeyCode.Escape))
    {
      SceneManager.LoadScene("MainMenu");
    }
  }

  void parseItemData(string fileName)
  {
    TextAsset itemDataFile = Resources.Load<TextAsset>("Datafiles/" + fileName);
    var fileData = itemDataFile.text;
    // Rows end with CRLF and columns are tab-separated, and row 0 is a header, so it is skipped.
    // The columns are id, name, earth, water, fire and cost, and the id is also the texture file
    // name under Items. Row order sets the list index that ListItem.myId selects and that
    // Microwave uses for row 0.
    var lines = Regex.Split(fileData, "\r\n");
    for (var i = 1; i < lines.Length; i++)
    {
      var lineData = Regex.Split(lines[i], "\t");
      var id = lineData[0];
      var name = lineData[1];
      var earthValue = int.Parse(lineData[2]);
      var waterValue = int.Parse(lineData[3]);
      var fireValue = int.Parse(lineData[4]);
      var cost = int.Parse(lineData[5]);
      items.Add(new Stuff(name, earthValue, waterValue, fireValue, cost, id));
    }
  }

  public void switchToMainAudio()
  {
    AudioSource[] asArray = gameObject.GetComponents<AudioSource>();
    foreach (AudioSource audio in asArray)
    {
      if (audio.clip.name == "microwaveingame1")
      {
        audio.volume = 1;
      }
      else
      {
        audio.volume = 0;
      }
    }
  }
  public void switchToMicrowaveAudio()
  {
    AudioSource[] asArray = gameObject.GetComponents<AudioSource>();
    foreach (AudioSource audio in asArray)
    {
      if (audio.clip.name == "microwaveingame1")
      {
        audio.volume = 0;
      }
      else
      {
        // Play restarts these tracks from the beginning each time, now at quarter volume.
        audio.Play();
        audio.volume = 0.25f;
      }
    }
  }
  
  /// <summary>
  /// There is no floor; Update turns a result of zero or less into game over.
  /// </summary>
  public void DecreaseMoney(int money)
  {
    this.money -= money;
  }
}
