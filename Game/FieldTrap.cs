/*
 * MonoBehaviour whose Start and Update methods are empty, so it does nothing.
 */
using UnityEngine;

public class FieldTrap : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
