using System.Collections.Generic;

public class Skill {
  /// <summary>
  /// Cooldown left of each skill named in SkillInfo.CoolTimes.
  /// </summary>
  private Dictionary<string, float> leftCoolTimes = new Dictionary<string, float>();

  public void resetAllCoolDown() {
    leftCoolTimes.Clear();
    foreach (string name in SkillInfo.CoolTimes.Keys) {
      leftCoolTimes[name] = 0f;
    }
  }
}
