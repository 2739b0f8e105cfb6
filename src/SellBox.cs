/*
 * Sets GameLogic's sell-area flag while something collides with the box, and plays the sell sound
 * when StuffItem drops an item here.
 */
using UnityEngine;

public class SellBox : MonoBehaviour
{
  GameLogic gl;
  AudioSource audiosource;
	// Use this for initialization
	void Start ()
  {
    audiosource = gameObject.GetComponent<AudioSource>();
    gl = transform.Find("/GameLogic").GetComponent<GameLogic>();
  }
	
	// Update is called once per frame
	void Update ()
  {
		
	}

  void OnCollisionEnter2D(Collision2D coll)
  {
    gl.mouseIsOverSellArea = true;
  }

  void OnCollisionExit2D(Collision2D coll)
  {
    gl.mouseIsOverSellArea = false;
  }

  public void playSellSound()
  {
    audiosource.Play();
  }
}
