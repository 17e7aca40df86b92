using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the localized text of Key on the Text or TextMeshPro label of its object. Code that
/// changes Key calls Refresh.
/// </summary>
public class LocalizeLabel : MonoBehaviour
{
    [SerializeField] private string key;

    public string Key
    {
        get { return key; }
        set { key = value; }
    }

    private void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        Text label = GetComponent<Text>();
        if (label != null)
        {
            label.text = key.Localize();
            return;
        }

        TMP_Text textMeshLabel = GetComponent<TMP_Text>();
        if (textMeshLabel != null)
        {
            textMeshLabel.text = key.Localize();
        }
    }
}
