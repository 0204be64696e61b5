using UnityEngine;

/// <summary>
/// Labels an object with a TileType that other scripts can read.
/// </summary>
public class SignTag : MonoBehaviour
{
    [field: SerializeField] public TileType tileType {get; set;}
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
