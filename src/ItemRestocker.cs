using UnityEngine;

public class ItemRestocker : MonoBehaviour
{

	// Use this for initialization
	void Start ()
  {
		
	}
	
	// Update is called once per frame
	void Update ()
  {
		
	}

  public void RestockItems()
  {
    int childCount = gameObject.transform.childCount;
    for(int i = 0; i < childCount; ++i)
    {
      GameObject item = gameObject.transform.GetChild(i).gameObject;
      ListItem li = item.GetComponent<ListItem>();
      // Each shelf item has a 20% chance of one more unit, with restocking stopping at 3 units.
      if (Random.value < 0.2 && li.amount < 3)
      {
        li.amount++;
      }
    }
  }
}
