using UnityEngine;

public class RenderOrder : MonoBehaviour
{

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
    // Sprites lower on screen get a lower sorting order, so they draw behind; the scale is 10
    // orders per world unit.
    GetComponent<SpriteRenderer>().sortingOrder = (int) (transform.position.y * 10.0);
  }
}
