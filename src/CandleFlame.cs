using UnityEngine;

/// <summary>
/// Flickers the attached Light by picking a new random intensity every 0.1 seconds rather than
/// every frame.
/// </summary>
public class CandleFlame : MonoBehaviour
{
  Light myLight;
  
	// Use this for initialization
	void Start ()
  {
    myLight = gameObject.GetComponent<Light>();
  }
	
	// Update is called once per frame
	float timer = 0;
	public float minIntensity = 1f;
	public float maxIntensity = 1.2f;
	void Update()
	{
		timer += Time.deltaTime;
		if (timer > 0.1f)
		{
			timer = 0;
			// Uniform value in [minIntensity, maxIntensity]; with the defaults, between 1 and 1.2.
			var randomIntensity = (Random.value * (maxIntensity - minIntensity)) + minIntensity;
			myLight.intensity = randomIntensity;
		}
	}
}
