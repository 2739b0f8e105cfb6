using UnityEngine;

/// <summary>
/// Clicking this object starts the microwave, the same as the space key.
/// </summary>
public class MicroWaveButton : MonoBehaviour
{
  public Microwave microwave;
	// Use this for initialization
	void Start ()
  {
		
	}
	
	// Update is called once per frame
	void Update ()
  {
		
	}

  void OnMouseDown()
  {
    microwave.StartMicrowave();
  }
}
