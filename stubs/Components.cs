// Part of the plain stand-in for the Unity engine and its TextMeshPro and Splines packages: the
// components and events that the game uses, kept to their plain state.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Animator : Component
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        internal override Component Copy()
        {
            Animator copy = (Animator)base.Copy();
            copy.bools = new Dictionary<string, bool>(bools);
            return copy;
        }
    }

    /// <summary>
    /// Playing prints the sound's name.
    /// </summary>
    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("(sound: " + name + ")");
        }

        public void Stop() => isPlaying = false;
    }

    public class MeshRenderer : Component
    {
        public int sortingOrder { get; set; }
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => isPlaying = false;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase
    {
        protected List<Delegate> calls = new List<Delegate>();

        /// <summary>
        /// A copy whose listeners on copied objects call the copies.
        /// </summary>
        internal UnityEventBase Copy(Func<object, object> remap)
        {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.Select(call => call.Target == remap(call.Target) ? call : Delegate.CreateDelegate(call.GetType(), remap(call.Target), call.Method)).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
                call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
                call(arg0);
        }
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => calls.Add(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> call in calls.ToArray())
                call(arg0, arg1);
        }
    }

    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => calls.Add(call);

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (UnityAction<T0, T1, T2> call in calls.ToArray())
                call(arg0, arg1, arg2);
        }
    }
}

namespace UnityEngine.Splines
{
    public struct BezierKnot
    {
        public Vector3 Position;

        public BezierKnot(Vector3 position) => Position = position;
    }

    public class Spline : List<BezierKnot>
    {
        public IEnumerable<BezierKnot> Knots => this;
    }

    public class SplineContainer : MonoBehaviour
    {
        public Spline Spline { get; set; }
        public IReadOnlyList<Spline> Splines => new[] { Spline };
    }

    /// <summary>
    /// Once played, moves its own transform from the container's first knot to its last, in world
    /// space, in straight lines at MaxSpeed units a second.
    /// </summary>
    public class SplineAnimate : MonoBehaviour
    {
        public SplineContainer Container { get; set; }
        public float MaxSpeed { get; set; }
        public bool IsPlaying { get; private set; }
        int knot;

        public void Play()
        {
            transform.position = Knot(0);
            knot = 1;
            IsPlaying = true;
        }

        Vector3 Knot(int index) => Container.transform.TransformPoint(Container.Spline[index].Position);

        void Update()
        {
            if (!IsPlaying)
                return;
            transform.position = Vector3.MoveTowards(transform.position, Knot(knot), MaxSpeed * Time.deltaTime);
            if (transform.position == Knot(knot) && ++knot == Container.Spline.Count)
                IsPlaying = false;
        }
    }
}

namespace UnityEngine.UIElements
{
    /// <summary>
    /// Named by a using in TileSpawner, which uses nothing from it.
    /// </summary>
    class Unused
    {
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text { get; set; } = "";
        public UnityEngine.Color color { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// At the end of the frame the scene is cleared and the host builds it again.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.loadScene = true;
    }
}
