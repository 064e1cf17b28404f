// Stand-in for Unity's UI (UnityEngine.UI) and the renderers that the game sets: Text, Button,
// Slider, InputField, CanvasGroup, SpriteRenderer, LineRenderer and ParticleSystem. Nothing is
// drawn: the host prints their values.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        public float minValue, maxValue = 1f;
        float m_Value;

        /// <summary>Kept within minValue..maxValue.</summary>
        public float value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp(value, minValue, maxValue);
        }
    }

    public class InputField : Selectable
    {
        public string text = string.Empty;
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Behaviour
    {
        public int positionCount;

        /// <summary>The line is not drawn here.</summary>
        public void SetPositions(Vector3[] positions) { }
    }

    public class ParticleSystem : Component
    {
        float startLifetime = 1f, shapeRadius = 1f;
        bool playing;

        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
        /// <summary>Particles are not drawn here.</summary>
        public void Emit(int count) { }

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);

        /// <summary>A copy that writes through to its system, as in Unity.</summary>
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve startLifetime
            {
                get => new MinMaxCurve { constant = system.startLifetime };
                set => system.startLifetime = value.constant;
            }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }
            public float radius
            {
                get => system.shapeRadius;
                set => system.shapeRadius = value;
            }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constant = constant };
        }
    }
}
