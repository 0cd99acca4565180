/*
 * Forwards each OnValueChange value to this object's UISlider as its value.
 */
using UnityEngine;

public class OnProgressValueChange : MonoBehaviour
{
    private UISlider slider;

    void Awake()
    {
        slider = GetComponent<UISlider>();
    }

    void OnValueChange(float value)
    {
        slider.value = value;
    }
}
