// Stand-in for Unity's Material and URP's Volume, VolumeProfile, Bloom and Light2D: they hold the
// values that scripts set, readable back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<int, float> _floats = new();

        /// <summary>The properties its shader declares.</summary>
        public Material(params string[] properties)
        {
            foreach (string property in properties)
            {
                _floats[Shader.PropertyToID(property)] = 0f;
            }
        }

        public bool HasProperty(int nameID) => _floats.ContainsKey(nameID);
        public void SetFloat(int nameID, float value) => _floats[nameID] = value;
        public float GetFloat(int nameID) => _floats.TryGetValue(nameID, out float value) ? value : 0f;
    }
}

namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour
    {
        public VolumeProfile profile;
    }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new();

        /// <summary>
        /// The overrides argument is ignored; in Unity, passing true switches on the override state
        /// of every parameter of the new component.
        /// </summary>
        public T Add<T>(bool overrides = false) where T : VolumeComponent
        {
            var component = CreateInstance<T>();
            components.Add(component);
            return component;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = (T)components.Find(c => c is T);
            return component != null;
        }
    }

    public class VolumeComponent : ScriptableObject
    {
    }

    public class FloatParameter
    {
        public float value;
        public bool overrideState;

        public FloatParameter(float value)
        {
            this.value = value;
        }

        public void Override(float x)
        {
            overrideState = true;
            value = x;
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Bloom : VolumeComponent
    {
        public FloatParameter threshold = new(0.9f);
        public FloatParameter intensity = new(0f);
        public FloatParameter scatter = new(0.7f);
    }

    public class Light2D : MonoBehaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public float falloffIntensity = 0.5f;
    }
}
