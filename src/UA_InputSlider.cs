/*
 * Keeps a Slider and an InputField in step both ways: a slider change rewrites the text, and a
 * typed number inside the slider's range moves the slider.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UA_InputSlider : MonoBehaviour
{
    public float DefaultValue;
    public Slider slider;
    public InputField inputfield;
    // Use this for initialization
    void Start()
    {
        inputfield.onValueChange.AddListener(OnInputfieldChange);
        inputfield.onEndEdit.AddListener(OnInputfieldEndEdit);
        slider.onValueChanged.AddListener(OnSliderChange);

        // Fires the slider listener once so the field shows the starting value.
        slider.onValueChanged.Invoke(slider.value);
    }

    void OnInputfieldEndEdit(string s)
    {
        if (s.Length == 0)
        {
            slider.value = DefaultValue;
        }
    }

    void OnInputfieldChange(string s)
    {
        if (s.Length == 0)
            return;
        float r;
        if (float.TryParse(s, out r))
        {
            // The inequality test stops the text-to-slider-to-text loop; out-of-range input such
            // as 150 against a maximum of 100 leaves the slider unchanged.
            if (slider.value != r && slider.minValue <= r && slider.maxValue >= r)
                slider.value = r;
        }
    }

    void OnSliderChange(float f)
    {
        inputfield.text = f.ToString();
    }
}
