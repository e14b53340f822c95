/*
 * Stores added buff codes in a list, duplicates kept; has tells whether a code was ever added.
 */
using System.Collections.Generic;

public class Buff {
  public const int Invisible = 1;

  private List<int> buffs = new List<int>();

  public void add(int buff) {
    buffs.Add(buff);
  }

  public bool has(int buff) {
    return buffs.Contains(buff);
  }
}
