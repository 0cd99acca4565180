using UnityEngine;

public class OnProgressValueChange : MonoBehaviour
{
    private UISlider silder;

    void Awake()
    {
        silder = GetComponent<UISlider>();
    }

    /// <summary>
    /// Forwards the value to the slider, which keeps it between 0 and 1.
    /// </summary>
    void OnValueChange(float value)
    {
        silder.value = value;
    }
}
