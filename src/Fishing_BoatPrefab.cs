using UnityEngine;

/// <summary>
/// Holds the pole connector reference for a boat prefab; the empty Start and Update do nothing.
/// </summary>
public class Fishing_BoatPrefab : MonoBehaviour {
  public GameObject poleConnector;

  // Use this for initialization
  void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
