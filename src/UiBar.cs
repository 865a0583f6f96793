using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar with a fill image and a value text.
/// </summary>
public class UiBar : MonoBehaviour
{
    [SerializeField]
    private Image imaFill;
    [SerializeField]
    private Text txtValue;

    public void SetFillmount(float _value)
    {
        imaFill.fillAmount = _value;
    }

    public void SetText(string _text)
    {
        txtValue.text = _text;
    }
}
