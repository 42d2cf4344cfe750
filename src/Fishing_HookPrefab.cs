using UnityEngine;

/// <summary>
/// Holds the references Fishing_Hook needs: hookConnector is the line's end point.
/// </summary>
public class Fishing_HookPrefab : MonoBehaviour
{
    public GameObject hookConnector;
    public GameObject hookSprite; 

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
