/*
 * Shows the range's value as minutes and seconds, refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ScriptableFloatRangeAsTimeText : MonoBehaviour
{
    [SerializeField] Text textComponent;
    [SerializeField] ScriptableFloatRange scriptableFloatRange;

    private void Update()
    {
        if (!textComponent)
        {
            textComponent = GetComponent<Text>();
        }

        if (textComponent)
        {
            // The int cast applies before the division: 125.7 becomes 125, giving 2 and 5, shown
            // as "02:05". Minutes are not capped at 59.
            textComponent.text = string.Format("{0,2:D2}:{1,2:D2}", (int) scriptableFloatRange.value / 60, (int) scriptableFloatRange.value % 60);
        }
    }
    
}
