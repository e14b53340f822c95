using UnityEngine;
using UnityEngine.Networking;
using ObjectId = System.Int64;
using DG.Tweening;

/// <summary>
/// Item subtype that adds no members of its own.
/// </summary>
public class Equipment : Item
{
    
}
