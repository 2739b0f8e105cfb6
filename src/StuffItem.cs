/*
 * An item on the table that can be dragged with the mouse. OnMouseDown picks it up when nothing
 * else is held, and Update makes it follow the cursor. On release, it is sold, put into the
 * microwave or returned to its starting parent, based on flags that the collision scripts set on
 * GameLogic. While it is idle and unparented, it jitters around its resting spot, more strongly
 * the larger its element values.
 */
using UnityEngine;

public class StuffItem : MonoBehaviour
{
  public bool iAmActive = false;

  GameLogic gl;
  Microwave mw;
  MeshRenderer mr;
  AudioSource audiosource;

  public int myId = 0;
  public string myName;
  public int earthValue = 0;
  public int waterValue = 0;
  public int fireValue = 0;
  public int cost;

  public float shakeFactor = 0.001f;
  public Transform startParent;

  Vector3 myBasePos;

  // Use this for initialization
  void Start ()
  {
    startParent = this.transform.parent;
    audiosource = this.gameObject.GetComponent<AudioSource>();
    gl = transform.Find("/GameLogic").GetComponent<GameLogic>();
    mw = transform.Find("/Microwave").GetComponent<Microwave>();
    mr = this.gameObject.GetComponent<MeshRenderer>();
    Vector3 tableCenter = transform.Find("/CenterOfTable").transform.position;
    // Int ranges exclude the upper bound, so the item lands up to 4 units left or right and 1 unit
    // above or below the table centre.
    this.gameObject.transform.position = new Vector3(tableCenter.x + Random.Range(-4, 5), tableCenter.y + Random.Range(-1, 2), -20);
    myBasePos = this.gameObject.transform.position;
    iAmActive = false;
  }
	
	// Update is called once per frame
	void Update ()
  {
    // Shake scales by 0.001 per point, so totals 3, -2 and 1 jitter by up to 0.006.
    int stabilityValue = Mathf.Abs(earthValue) + Mathf.Abs(waterValue) + Mathf.Abs(fireValue);
    if (iAmActive)
    {
      Vector3 tempV = Input.mousePosition;
      tempV.z = -20;
      tempV = Camera.main.ScreenToWorldPoint(tempV);
      this.gameObject.transform.position = new Vector3(tempV.x + Random.Range(0, shakeFactor * stabilityValue), tempV.y + Random.Range(0, shakeFactor * stabilityValue), -50);
    }

	  // This runs on the first frame in which the left button is no longer held.
	  if(iAmActive && !Input.GetMouseButton(0))
    {
      iAmActive = false;
      gl.mouseIsBusy = false;
      if(gl.mouseIsOverSellArea )
      {
        gl.earth.text = string.Empty;
        gl.water.text = string.Empty;
        gl.fire.text = string.Empty;
        SellBox sb = transform.Find("/SellBox").GetComponent<SellBox>();
        sb.playSellSound();
        if(myName == "Gold")
        {
          // Gold pays 13.3 times the square of (element sum minus 2), rounded up: a sum of 5 gives
          // 9 × 13.3 = 119.7, which is paid as 120.
          int goldvalue = earthValue + waterValue + fireValue - 2;
          gl.money +=  (int)Mathf.Ceil((13.3f * (goldvalue * goldvalue)));
        }
        gl.mouseIsOverSellArea = false;
        Destroy(this.gameObject);
      }
      if(gl.mouseIsOverMicrowave)
      {
        // A running microwave sends the item back to a random spot on the table.
        if(mw.isRunning)
        {
          Vector3 tableCenter = transform.Find("/CenterOfTable").transform.position;
          this.gameObject.transform.position = new Vector3(tableCenter.x + Random.Range(-4, 5), tableCenter.y + Random.Range(-1, 2), -20);
          iAmActive = false;
          gl.mouseIsBusy = false;
        }
        else
        {
          this.transform.parent = gl.microwave.transform;
          gl.microwave.UpdateStuff();
          gl.mouseIsOverMicrowave = false;
        }
      }
      else
      {
        // Dropped elsewhere, the item returns to its first parent, and the plate list is rebuilt
        // in case the item came from the microwave.
        this.transform.parent = startParent;
        gl.microwave.UpdateStuff();
      }
      myBasePos = this.gameObject.transform.position;
    }
    // Only items without a parent jitter, because the microwave positions its own children.
    if(!iAmActive && transform.root == transform)
    {
      this.gameObject.transform.position = new Vector3((myBasePos.x + Random.Range(0, shakeFactor * stabilityValue)), (myBasePos.y + Random.Range(0, shakeFactor * stabilityValue)), -20);
    }
	}

  void OnMouseOver()
  {
    // Values are shown unless the item sits in a running microwave.
    if (transform.root != mw.transform || (transform.root == mw.transform && mw.isRunning == false))
      {
        gl.earth.text = earthValue.ToString();
        gl.water.text = waterValue.ToString();
        gl.fire.text = fireValue.ToString();
      }
  }
  void OnMouseDown()
  {
    if(!gl.mouseIsBusy && Input.GetMouseButton(0))
    {
      if (transform.root != mw.transform || (transform.root == mw.transform && mw.isRunning == false))
      {
        gl.earth.text = earthValue.ToString();
        gl.water.text = waterValue.ToString();
        gl.fire.text = fireValue.ToString();
        iAmActive = true;
        gl.mouseIsBusy = true;
        audiosource.Play();
      }
    }
  }

  void OnMouseExit()
  {
    gl.earth.text = string.Empty;
    gl.water.text = string.Empty;
    gl.fire.text = string.Empty;
  }
}
