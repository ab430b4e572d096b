// Stands in for BE.BENumber, the animated number counter of an asset-store UI kit that the game subclasses
// (src/BE/TextMeshBENumber.cs): Init shows a value at once; ChangeTo/ChangeDelta set a new target, and each frame
// the shown value moves toward it (reaching it after changeDuration seconds) and is written through numberText.
using UnityEngine;

namespace BE
{
    public abstract class BENumber : MonoBehaviour
    {
        public enum IncType
        {
            VALUE
        }

        /// <summary>Seconds the shown value takes to reach a new target.</summary>
        public float changeDuration = 0.5f;

        private IncType type;
        private string format = "0";
        private double min = double.MinValue;
        private double max = double.MaxValue;
        private double shown;
        private double from;
        private double target;
        private float elapsed;
        private bool changing;

        /// <summary>Where the text shows the value.</summary>
        public abstract string numberText { set; }

        /// <summary>The value counted toward.</summary>
        public double Target
        {
            get { return target; }
        }

        /// <summary>The value shown now.</summary>
        public double Value
        {
            get { return shown; }
        }

        /// <summary>Sets the kind, the format, the bounds and the value, and shows the value at once.</summary>
        public void Init(IncType type, string format, double min, double max, double value)
        {
            this.type = type;
            this.format = format;
            this.min = min;
            this.max = max;
            shown = from = target = Clamp(value);
            changing = false;
            Show();
        }

        /// <summary>Counts toward the value from the one shown now.</summary>
        public void ChangeTo(double value)
        {
            from = shown;
            target = Clamp(value);
            elapsed = 0f;
            changing = from != target;
            if (!changing) Show();
        }

        /// <summary>Counts toward the current target plus delta.</summary>
        public void ChangeDelta(double delta)
        {
            ChangeTo(target + delta);
        }

        private void Update()
        {
            if (!changing) return;
            elapsed += Time.deltaTime;
            if (changeDuration <= 0f || elapsed >= changeDuration)
            {
                shown = target;
                changing = false;
            }
            else
            {
                shown = from + (target - from) * (elapsed / changeDuration);
            }
            Show();
        }

        private double Clamp(double value)
        {
            if (value < min) return min;
            if (value > max) return max;
            return value;
        }

        private void Show()
        {
            numberText = type == IncType.VALUE ? shown.ToString(format) : shown.ToString();
        }
    }
}
