/*
 * Play lights the explosion and starts its smoke, and Update then fades the light over two seconds
 * and switches it off.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
  public ParticleSystem smoke;
  public ParticleSystem fragments;
  public Light myLight;
  private float lightTimeLeft;

  private bool isRunning = false;

	// Use this for initialization
	void Start ()
  {
	}
	
	// Update is called once per frame
	void Update ()
  {
    if (isRunning)
    {
      lightTimeLeft -= Time.deltaTime;
      if (lightTimeLeft <= 0)
      {
        isRunning = false;
        myLight.gameObject.SetActive(false);
      }
      // Intensity is four times the seconds left, so it is 8 at the start and 4 after one second.
      myLight.intensity = lightTimeLeft * 4;
    }
  }

  public void Play()
  {
    isRunning = true;
    myLight.gameObject.SetActive(true);
    lightTimeLeft = 2;
    smoke.Play();
  }
}
