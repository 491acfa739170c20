// Stand-in for the Unity engine (not Unity's code): the package types the scripts use (URP volume
// overrides, NavMeshAgent, PositionConstraint) as plain state.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;
    }

    public class VolumeProfile : ScriptableObject
    {
        public readonly List<VolumeComponent> components = new List<VolumeComponent>();

        public T Add<T>() where T : VolumeComponent, new()
        {
            T c = CreateInstance<T>();
            components.Add(c);
            return c;
        }
        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (VolumeComponent c in components)
            {
                if (c is T t)
                {
                    component = t;
                    return true;
                }
            }
            component = null;
            return false;
        }
    }

    public class Volume : MonoBehaviour
    {
        public VolumeProfile profile;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed class DepthOfField : VolumeComponent { }
    public sealed class ShadowsMidtonesHighlights : VolumeComponent { }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour { }
}

namespace UnityEngine.Animations
{
    public struct ConstraintSource
    {
        public Transform sourceTransform { get; set; }
        public float weight { get; set; }
    }

    /// <summary>Moves its object to its first weighted source each frame.</summary>
    public class PositionConstraint : Behaviour
    {
        private readonly List<ConstraintSource> sources = new List<ConstraintSource>();

        public void SetSource(int index, ConstraintSource source)
        {
            while (sources.Count <= index) sources.Add(new ConstraintSource());
            sources[index] = source;
        }

        internal override void EngineUpdate()
        {
            foreach (ConstraintSource s in sources)
            {
                if (s.sourceTransform != null && s.weight > 0)
                {
                    transform.position = s.sourceTransform.position;
                    return;
                }
            }
        }
    }
}
