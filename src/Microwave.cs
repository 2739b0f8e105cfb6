/*
 * Runs the microwave. Items dropped on it become its children, and during a timed cycle Update
 * spins them around an ellipse and turns the knob. At the end, CombineStuff sums their element
 * values into one new item or an explosion. Starting a cycle costs 2 to the power of the item
 * count and switches GameLogic to the microwave audio, and the end switches it back and opens the
 * door. StuffItem calls UpdateStuff after reparenting an item so that plateStuff follows the
 * children.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Microwave : MonoBehaviour
{
  public float plateWidth = 0.6f;
  public float plateHeight = 0.1f;
  GameLogic gl;
  public GameLogic gameLogic;

  public Vector3 plateOffset;
  public bool isRunning = false;
  private float runTimeLeft = 0;
  public float setRunTime = 4;
  public float plateRotation = 0;

  List<GameObject> plateStuff;
  public Transform doorOpenObject;
  public Transform doorClosedObject;
  public Transform knobObject;
  public AudioClip audioExplode;
  public AudioClip audioPling;
  public AudioClip madeGold;
  AudioSource audioSource;
  bool iJustMadeGold = false;
  public Explosion explosion;
  /// <summary>
  /// Divides the explosion chance, so larger values make combining safer.
  /// </summary>
  public float handicap = 4;

  // Use this for initialization
  void Start ()
  {
    gl = transform.Find("/GameLogic").GetComponent<GameLogic>();
    isRunning = false;
    plateStuff = new List<GameObject>();
    audioSource = gameObject.GetComponent<AudioSource>();
  }
	
	// Update is called once per frame
	void Update ()
  {
    if (Input.GetKeyDown(KeyCode.Space))
    {
      StartMicrowave();
    }

	  if(isRunning)
    {
      plateRotation += Time.deltaTime * 3;
      runTimeLeft -= Time.deltaTime;
      // The knob turns once per cycle: with setRunTime 4, it is at 90 degrees after 1 second.
      knobObject.rotation = Quaternion.Euler(0, 0 , ((setRunTime - runTimeLeft) / setRunTime) * 360);
      UpdateStuffPositions();
      if(runTimeLeft <= 0)
      {
        gameLogic.switchToMainAudio();
        // CombineStuff clears isRunning, so this end branch runs only once per cycle.
        bool success = CombineStuff();
        DoorOpen(true);
        if(success)
        {
            if(iJustMadeGold)
            {
              audioSource.PlayOneShot(madeGold);
            }
            else
            {
              audioSource.PlayOneShot(audioPling);
            }
        }
        else
        {
          audioSource.PlayOneShot(audioExplode);
        }
      }
    }
	}
  public void StartMicrowave()
  {
    if(isRunning)
    {
    }
    else
    {
      // The cost doubles per item: an empty plate costs 1 and three items cost 8. Money must be
      // strictly greater than the cost, so a run always leaves at least 1.
      int cost = (int) System.Math.Pow(2,plateStuff.Count);
      if (cost < gameLogic.money)
      {
        gameLogic.DecreaseMoney(cost);
        gameLogic.switchToMicrowaveAudio();
        DoorOpen(false);
        runTimeLeft = setRunTime;
        isRunning = true;
      }
    }
  }
  private void UpdateStuffPositions()
  {
    Text microcostText = gl.transform.Find("/Canvas").transform.Find("microcost").GetComponent<Text>();
    microcostText.text = "$ " + CalculateCost().ToString();
    //Set remaining stuff in even spread
    if (plateStuff.Count == 1 )
    {
      plateStuff[0].transform.localPosition = plateOffset;
    }
    else
    {
      float spread = 2 * Mathf.PI / plateStuff.Count;
      for(int i = 0; i < plateStuff.Count; i++)
      {
        float angle = plateRotation + spread * i;
        plateStuff[i].transform.localPosition = plateOffset + new Vector3(Mathf.Cos(angle) * plateWidth, Mathf.Sin(angle) * plateHeight, 0);
      }
    }
  }

  private void DoorOpen(bool open)
  {
    doorOpenObject.gameObject.SetActive(open);
    doorClosedObject.gameObject.SetActive(!open);
  }

  /// <summary>
  /// Any 2D collision sets this flag, and StuffItem reads it when an item is released.
  /// </summary>
  void OnCollisionEnter2D(Collision2D coll)
  {
    gl.mouseIsOverMicrowave = true;
  }

  void OnCollisionExit2D(Collision2D coll)
  {
    gl.mouseIsOverMicrowave = false;
  }

  public void UpdateStuff()
  {
    plateStuff.Clear();
    
    foreach (Transform stuffTransform in transform)
    {
      plateStuff.Add(stuffTransform.gameObject);
    }
    UpdateStuffPositions();
  }

  bool CombineStuff()
  {
    isRunning = false;
    iJustMadeGold = false;
    int earth = 0;
    int water = 0;
    int fire = 0;
    for (int i = 0; i < plateStuff.Count; i++)
    {
      StuffItem si = plateStuff[i].GetComponent<StuffItem>();
      earth += si.earthValue;
      water += si.waterValue;
      fire += si.fireValue;
      // Off the plate first: a destroyed item stays a child until the frame ends.
      plateStuff[i].transform.parent = null;
      Destroy(plateStuff[i]);
    }
    // The explosion chance is the sum of absolute totals times 0.1/handicap. Totals 3, -2 and 1
    // give 6 × 0.025 = 0.15 with the default handicap of 4, which is 15%. Any sum above 40 always
    // explodes.
    int stabilityValue = System.Math.Abs(earth) + System.Math.Abs(water) + System.Math.Abs(fire);
    plateStuff.Clear();
    bool explode = false;
    if (stabilityValue * (0.1f / handicap) > Random.value)
    {
      explode = true;
    }
    if (!explode)
    {
      foreach (Stuff item in gameLogic.items)
      {
        // The first table row whose earth, water and fire equal the signs of the totals names the
        // result; for example, totals 5, 0, -2 match a row 1, 0, -1. The new item keeps the full
        // totals plus that row's cost and texture.
        if (System.Math.Sign(earth) == item.earthValue && System.Math.Sign(fire) == item.fireValue && System.Math.Sign(water) == item.waterValue)
        {
          GameObject gameObjInst = Object.Instantiate(Resources.Load("StuffItem") as GameObject);
          StuffItem newStuffItem = gameObjInst.GetComponent<StuffItem>();
          newStuffItem.myName = item.name;
          newStuffItem.earthValue = earth;
          newStuffItem.waterValue = water;
          newStuffItem.fireValue = fire;
          newStuffItem.cost = item.cost;
          MeshRenderer mr = newStuffItem.GetComponent<MeshRenderer>();
          mr.material.mainTexture = item.itemTexture;
          newStuffItem.gameObject.transform.parent = this.gameObject.transform.parent;
          //Check for victory
          if (item.name == "Gold")
          {
            iJustMadeGold = true;
            // Making Gold raises the rank and relabels it.
            gl.currentRank++;
            Transform rankTransform = gl.transform.Find("/Canvas").transform.Find("rank");
            rankTransform.GetComponent<Text>().text = gl.ranks[Mathf.Clamp(gl.currentRank, 0, gl.ranks.Length-1)];
          }
          UpdateStuff();
          return true;
        }
      }
    }
    //if failed
    {
      GameObject gameObjInst = Object.Instantiate(Resources.Load("StuffItem") as GameObject);
      StuffItem newStuffItem = gameObjInst.GetComponent<StuffItem>();
      Stuff item = gameLogic.items[0];
      newStuffItem.myName = item.name;
      newStuffItem.earthValue = 0;
      newStuffItem.waterValue = 0;
      newStuffItem.fireValue = 0;
      newStuffItem.cost = 0;
      MeshRenderer mr = newStuffItem.GetComponent<MeshRenderer>();
      mr.material.mainTexture = item.itemTexture;
      newStuffItem.gameObject.transform.parent = this.gameObject.transform.parent;
      UpdateStuff();
      explosion.Play();
      return false;
    }
  }
  public int CalculateCost()
  {
    return (int) System.Math.Pow(2, plateStuff.Count);
  }
}
