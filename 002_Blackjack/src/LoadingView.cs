/*
 * Shows or hides a loading overlay. Enable always shows the text, shows the background only when
 * the UI should be blocked, then activates the view.
 */
using UnityEngine;

public class LoadingView : MonoBehaviour
{
    [SerializeField]
    private GameObject text;

    [SerializeField]
    private GameObject background;

    public void Enable(bool shouldBlockUi)
    {
        background.gameObject.SetActive(shouldBlockUi);
        text.gameObject.SetActive(true);

        this.gameObject.SetActive(true);
    }

    public void Disable()
    {
        this.gameObject.SetActive(false);
    }
    
}
