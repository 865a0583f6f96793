using UnityEngine;

/// <summary>
/// A pooled floating text; it hides itself a second after it is shown.
/// </summary>
public class TextScore : MonoBehaviour
{
    [SerializeField]
    private TextMesh m_txtText;

    public void ShowText(string _text)
    {
        m_txtText.text = _text;
        gameObject.SetActive(true);
        CancelInvoke("Hide");
        Invoke("Hide", 1f);
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
