// Stand-ins for plug-ins and services that are not rebuilt: 2D Toolkit sprites (renderer: the art is a
// blank placeholder and a sprite collection a list of names), Spine's BoneFollower (animation runtime),
// and the Facebook (FB) and ads (AD) services, which do nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData {
  public List<string> spriteNames = new List<string>();

  // The index of the name, 0 when absent.
  public int GetSpriteIdByName(string name) => Math.Max(spriteNames.IndexOf(name), 0);
}

public class tk2dBaseSprite : MonoBehaviour {
  public tk2dSpriteCollectionData Collection = new tk2dSpriteCollectionData();
  public int spriteId;
  public Color color = Color.white;

  public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }
  public void SetSprite(string spriteName) { spriteId = Collection.GetSpriteIdByName(spriteName); }
  public Vector2 GetSize() => Vector2.zero;
}

public class tk2dSprite : tk2dBaseSprite { }

public class BoneFollower : MonoBehaviour {
  public bool followBoneRotation;
}

public static class FB {
  public static void Init(Action onInitComplete) { onInitComplete(); }
  public static void ActivateApp() { }
}

public static class AD {
  public static void Init() { }
}
