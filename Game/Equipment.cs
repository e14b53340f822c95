/*
 * Declares Equipment as an Item subtype with no members of its own.
 */
using UnityEngine;
using DG.Tweening;

public class Equipment : Item
{
    
}
