/*
 * Runs the title screen. It plays an intro clip once, and only after that clip ends does it reveal
 * the buttons and start the music, while the logo flickers with a random alpha. The public methods
 * are button handlers for the click sound, starting, quitting and swapping the credits panel with
 * the button panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class MainMenu : MonoBehaviour
{
  public Image imageLogo;
  public RectTransform flickerTransform;
  public Vector3 myVector;
  public GameObject panelButtons;
  public GameObject panelCredits;
  AudioSource audioSource;
  public AudioSource musicSource;
  public AudioClip blip;
  public AudioClip microwaveAlchemist;
  bool justStarted;

  float timer = 0;
	// Use this for initialization
	void Start ()
  {
    audioSource = gameObject.GetComponent<AudioSource>();
    audioSource.PlayOneShot(microwaveAlchemist);
    justStarted = true;
  }
  void Update()
  {
    timer += Time.deltaTime;
    if(timer > 0.02f)
    {
      timer = 0;
      // At most about fifty times a second, the logo alpha is set to a value between 0.75 and 1.
      imageLogo.color = new Color( 1,1, 1, 0.75f + Random.value * 0.25f);
    }
    if (justStarted && !audioSource.isPlaying)
    {
      justStarted = false;
      panelButtons.SetActive(true);
      musicSource.Play();
    }
  }
  public void PlayClick()
  {
    audioSource.PlayOneShot(blip);
  }
  public void StartGame()
  {
    SceneManager.LoadScene("Game");
  }

  public void ExitGame()
  {
    Application.Quit();
  }

  public void ClickedCredits()
  {
    panelCredits.SetActive(true);
    panelButtons.SetActive(false);
  }

  public void ClickedTeam()
  {
    panelCredits.SetActive(false);
    panelButtons.SetActive(true);
  }
}
