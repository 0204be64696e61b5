// Part of the plain stand-in for the Unity engine: a top-down camera, the mouse, axis-aligned box
// colliders, falling bodies and the collision and trigger messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public static class Input
{
    public static Vector3 mousePosition { get; set; }
    /// <summary>
    /// Set by the host for the frame in which the left button goes down.
    /// </summary>
    public static bool leftButtonDown { get; set; }

    public static bool GetMouseButtonDown(int button) => button == 0 && leftButtonDown;
}

public struct Ray
{
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        this.direction = direction;
    }
}

public struct RaycastHit
{
    public Transform transform { get; internal set; }
}

/// <summary>
/// Looks straight down: screen (x, y) is world (x, z).
/// </summary>
public class Camera : Component
{
    public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

    public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, transform.position.y, position.y), Vector3.down);

    public Vector3 WorldToScreenPoint(Vector3 position) => new Vector3(position.x, position.z, transform.position.y - position.y);
}

public class Collider : Component
{
    public bool isTrigger { get; set; }
}

public class BoxCollider : Collider
{
    public Vector3 center { get; set; }
    public Vector3 size { get; set; } = Vector3.one;
    internal Vector3 min => transform.TransformPoint(center - size * 0.5f);
    internal Vector3 max => transform.TransformPoint(center + size * 0.5f);
}

public class Collision
{
    public Transform transform { get; internal set; }
}

public enum ForceMode
{
    Impulse
}

public class Rigidbody : Component
{
    public bool isKinematic { get; set; }
    public Vector3 velocity { get; set; }
    public float mass { get; set; } = 1;

    public void AddForce(Vector3 force, ForceMode mode) => velocity += force * (1 / mass);
}

public static class Physics
{
    public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
    static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

    /// <summary>
    /// Only rays straight down, as the camera casts them: the collider with the highest top
    /// under the ray is hit.
    /// </summary>
    public static bool Raycast(Ray ray, out RaycastHit hitInfo)
    {
        Vector3 o = ray.origin;
        BoxCollider hit = Object.FindObjectsOfType<BoxCollider>()
            .Where(b => !b.isTrigger && b.min.x < o.x && o.x < b.max.x && b.min.z < o.z && o.z < b.max.z && b.max.y <= o.y)
            .OrderByDescending(b => b.max.y).FirstOrDefault();
        hitInfo = new RaycastHit { transform = hit?.transform };
        return hit != null;
    }

    /// <summary>
    /// Bodies fall and move, then colliders that start to overlap are told so; there is no
    /// bouncing or resting.
    /// </summary>
    internal static void Step()
    {
        foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>().Where(b => !b.isKinematic))
        {
            body.velocity += gravity * Time.deltaTime;
            body.transform.position += body.velocity * Time.deltaTime;
        }
        BoxCollider[] boxes = Object.FindObjectsOfType<BoxCollider>();
        (Vector3 min, Vector3 max)[] bounds = boxes.Select(b => (b.min, b.max)).ToArray();
        HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
        for (int i = 0; i < boxes.Length; i++)
            for (int j = i + 1; j < boxes.Length; j++)
            {
                (Vector3 a, Vector3 b) = (bounds[i].min, bounds[j].max);
                (Vector3 c, Vector3 d) = (bounds[j].min, bounds[i].max);
                if (a.x < b.x && c.x < d.x && a.y < b.y && c.y < d.y && a.z < b.z && c.z < d.z && now.Add((boxes[i], boxes[j])) && !touching.Contains((boxes[i], boxes[j])))
                    Touch(boxes[i], boxes[j]);
            }
        touching = now;
    }

    static void Touch(BoxCollider a, BoxCollider b)
    {
        bool trigger = a.isTrigger || b.isTrigger;
        foreach ((BoxCollider self, BoxCollider other) in new[] { (a, b), (b, a) })
            foreach (MonoBehaviour script in self.gameObject.components.OfType<MonoBehaviour>())
                if (trigger)
                    Engine.Send(script, "OnTriggerEnter", other);
                else
                    Engine.Send(script, "OnCollisionEnter", new Collision { transform = other.transform });
    }
}
