/*
 * A progress bar whose text shows the current value and, optionally, the maximum. The text is
 * rebuilt only when the current, minimum or maximum value changes.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace CyviLix.PSG.Runtime.UI
{
    public class CurrentMaxTextProgressBar : MMProgressBar
    {
        private float _currentValue;
        private float _maxValue;
        private float _minValue;

        public override void UpdateBar(float currentValue, float minValue, float maxValue)
        {
            // The cached fields start at zero, so a first call with 0, 0, 0 leaves the text as it
            // was.
            var valueChanged = !Mathf.Approximately(_currentValue, currentValue)
                               || !Mathf.Approximately(_minValue, minValue)
                               || !Mathf.Approximately(_maxValue, maxValue);

            _currentValue = currentValue;
            _minValue = minValue;
            _maxValue = maxValue;

            base.UpdateBar(currentValue, minValue, maxValue);

            if (valueChanged)
                UpdateText();
        }

        protected override void ComputeUpdatedText()
        {
            // With format "0", value 42.4, max 100 and separator "/", this gives "42/100". The
            // minimum value never appears in the text.
            _updatedText = TextPrefix + _currentValue.ToString(TextFormat);

            if (DisplayTotal)
                _updatedText += TotalSeparator + _maxValue.ToString(TextFormat);

            _updatedText += TextSuffix;
        }
    }
}
