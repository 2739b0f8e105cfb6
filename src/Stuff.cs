/*
 * A data record for one item-table row: a name, signed earth, water and fire values, a cost, and a
 * texture loaded from Items by file name when it is constructed.
 */
using UnityEngine;

public class Stuff
{
  public string name;
  public int earthValue;
  public int waterValue;
  public int fireValue;
  public int cost;
  public string filename;
  public Texture2D itemTexture;

  public Stuff(string n, int e, int w, int f, int c, string tfn)
  {
    name = n;
    earthValue = e;
    waterValue = w;
    fireValue = f;
    cost = c;
    filename = tfn;
    itemTexture = Resources.Load("Items/" + filename ) as Texture2D;
  }
  public Stuff()
  {
    name = string.Empty;
    earthValue = 0;
    waterValue = 0;
    fireValue = 0;
    cost = 0;
    filename = string.Empty;
    itemTexture = null;
  }
  /// <summary>
  /// Equality compares only the three element values, ignoring name and cost.
  /// </summary>
  public override bool Equals(System.Object value)
  {
    Stuff o = value as Stuff;
    if (o != null)
      return earthValue == o.earthValue && waterValue== o.waterValue && fireValue == o.fireValue;
    return false;
  }

  override public int GetHashCode()
  {
    return base.GetHashCode();
  }
  /// <summary>
  /// Adds the element values component-wise; the result has cost 0 and an empty file name.
  /// </summary>
  public static Stuff operator+(Stuff s1, Stuff s2)
  {
    return new Stuff("combinedItem", (s1.earthValue + s2.earthValue), 
                                     (s1.waterValue + s2.waterValue), 
                                     (s1.fireValue + s2.fireValue), 
                                     (0), 
                                     (string.Empty));
  }


  /// <summary>
  /// Reduces each value to -1, 0 or 1, the sign form that Microwave compares against table rows.
  /// </summary>
  public void Normalize()
  {
    earthValue = System.Math.Sign(earthValue);
    fireValue = System.Math.Sign(fireValue);
    waterValue = System.Math.Sign(waterValue);
  }

  public float GetStabilityFactor()
  {
    return 0.0f;
  }
}
