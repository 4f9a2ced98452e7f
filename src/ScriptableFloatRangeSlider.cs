/*
 * Keeps a slider's maximum equal to the range's maxValue and animates its value toward the range's
 * value over 0.5 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class ScriptableFloatRangeSlider : MonoBehaviour
{
    [SerializeField] Slider slider;
    [SerializeField] ScriptableFloatRange scriptableFloatRange;

    private void Update()
    {
        if (!slider)
        {
            slider = GetComponent<Slider>();
        }

        if (slider)
        {
            slider.maxValue = scriptableFloatRange.maxValue;
            // A new tween starts only when none is running, so a change made during a tween is
            // picked up once that tween ends.
            if (slider.value != scriptableFloatRange.value && !DOTween.IsTweening(slider))
            {
                slider.DOValue(scriptableFloatRange.value, 0.5f);
            }
        }
    }
}
