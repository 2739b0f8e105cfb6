using UnityEngine;

/// <summary>
/// Holds fields only; it has no behaviour of its own.
/// </summary>
public class Player : MonoBehaviour
{
  StuffItem currentItem;
  public Microwave MyMicrowave;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
