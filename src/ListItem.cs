/*
 * A shop entry for the item-table row chosen by myId. Hovering shows the sign of each element
 * value and plays a blip. Clicking buys one unit if money and stock allow, spawns a StuffItem
 * whose element values are scaled by a random factor that grows with rank, and asks the parent
 * ItemRestocker to restock entries. Update draws the remaining stock as a bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListItem : MonoBehaviour
{
  public int myId = 0;
  public GameObject gameLogic;
  private GameLogic gameLogicScript;
  public Stuff myStuff;
  private AudioSource audiosource;
  public AudioClip buyStuffAudio;
  public AudioClip buyStuffFailedAudio;
  public AudioClip blipp;
  public int amount;
  private MeshRenderer rend;

  // Use this for initialization
  void Start ()
  {
    // With int arguments the upper bound is excluded, so stock starts between 2 and 8.
    amount = Random.Range(2,9);
    audiosource = gameObject.GetComponent<AudioSource>();
    gameLogic = transform.Find("/GameLogic").gameObject;
    gameLogicScript = gameLogic.GetComponent<GameLogic>();
    rend = gameObject.GetComponent<MeshRenderer>();
    rend.enabled = false;
  }
	
	// Update is called once per frame
	void Update ()
  {
    float tempI = Mathf.Clamp(amount, 0, 5);
    Transform barTransform = transform.FindChild("Amountbar").transform;
    barTransform.localScale = new Vector3(tempI * 0.01f, 0.5f,1);
    // The position shifts by half the scale change: five or more units give x = -0.4433 - 0.015 =
    // -0.4583, and zero units give -0.4833.
    barTransform.localPosition = new Vector3(-0.4433f - (0.08f - barTransform.localScale.x) / 2, barTransform.localPosition.y, barTransform.localPosition.z);
  }
  void OnMouseEnter()
  {
    // OnMouseDown reads the item and its cost from myStuff, which is set here on hover.
    myStuff = gameLogicScript.items[myId];
    rend.enabled = true;
    string earthString;
    // Only the sign is shown, as "-", "+" or "0".
    if(myStuff.earthValue < 0 )
    {
      earthString = "-";
    }
    else if(myStuff.earthValue > 0)
    {
      earthString = "+";
    }
    else
    {
      earthString = "0";
    }
    string waterString;
    if(myStuff.waterValue < 0)
    {
      waterString = "-";
    }
    else if(myStuff.waterValue > 0)
    {
      waterString = "+";
    }
    else
    {
      waterString = "0";
    }
    string fireString;
    if(myStuff.fireValue < 0)
    {
      fireString = "-";
    }
    else if(myStuff.fireValue > 0)
    {
      fireString = "+";
    }
    else
    {
      fireString = "0";
    }
    gameLogicScript.earth.text = earthString;
    gameLogicScript.water.text = waterString;
    gameLogicScript.fire.text = fireString;
    audiosource.clip = blipp;
    audiosource.Play();
  }
  void OnMouseExit()
  {
    myStuff = gameLogicScript.items[myId];
    rend.enabled = false;
    gameLogicScript.earth.text = string.Empty;
    gameLogicScript.water.text = string.Empty;
    gameLogicScript.fire.text = string.Empty;
  }
  void OnMouseDown()
  {
    if(gameLogicScript.money >= myStuff.cost && amount > 0)
    {
      amount--;
      gameLogicScript.money -= myStuff.cost;
      //InitiateStuffObject
      GameObject  gameObjInst = Object.Instantiate(Resources.Load("StuffItem") as GameObject);

      StuffItem newStuffItem = gameObjInst.GetComponent<StuffItem>();
      newStuffItem.myId = myId;
      newStuffItem.myName = myStuff.name;
      // The factor is (rank+1)/3.8+0.5, clamped to 1..10. Rank 0 gives about 0.76, which is
      // clamped to 1, so values stay unscaled. Rank 10 gives about 3.39, so each element gets its
      // own rounded random multiplier of 1 to 3.
      float tempCurrentRankFactor = Mathf.Clamp((gameLogicScript.currentRank + 1f) / 3.8f + 0.5f, 1, 10);
      Debug.Log("CurrentRankFactor: " + tempCurrentRankFactor);
      newStuffItem.earthValue = myStuff.earthValue * Mathf.RoundToInt(Random.Range(1, tempCurrentRankFactor));
      newStuffItem.waterValue = myStuff.waterValue * Mathf.RoundToInt(Random.Range(1, tempCurrentRankFactor));
      newStuffItem.fireValue = myStuff.fireValue * Mathf.RoundToInt(Random.Range(1, tempCurrentRankFactor));
      newStuffItem.cost = myStuff.cost;
      MeshRenderer mr = gameObjInst.GetComponent<MeshRenderer>();
      mr.material.mainTexture = myStuff.itemTexture;
      audiosource.clip = buyStuffAudio;
      audiosource.Play();
      // Each purchase gives every entry under the same parent a 20% chance of one more unit if it
      // holds fewer than three.
      ItemRestocker itr = transform.parent.GetComponent<ItemRestocker>();
      itr.RestockItems();
    }
    else
    {
      audiosource.clip = buyStuffFailedAudio;
      audiosource.Play();
    }
  }
}
