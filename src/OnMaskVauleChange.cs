/*
 * Copies each OnValueChange value into this object's UISprite fill amount.
 */
using UnityEngine;

public class OnMaskVauleChange : MonoBehaviour
{
    private UISprite uimask; 

    void Awake()
    {
        uimask = GetComponent<UISprite>();
    }

    void OnValueChange(float value)
    {
        uimask.fillAmount = value;
    }
}
