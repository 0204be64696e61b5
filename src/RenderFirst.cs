using UnityEngine;

public class RenderFirst : MonoBehaviour
{
    private MeshRenderer mesh;
    // Start is called before the first frame update
    void Start()
    {
        mesh = GetComponent<MeshRenderer>();

        // A negative sorting order draws this mesh before renderers that keep the default order of
        // 0.
        mesh.sortingOrder = -1;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
