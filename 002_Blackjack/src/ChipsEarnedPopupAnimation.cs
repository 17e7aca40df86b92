/*
 * Drives an Animator-based popup that shows how many chips were earned. Start fills the title from
 * its localize key. The two Start methods fire animator triggers and toggle the collect button.
 * Animation events call the private Done methods, which forward to the public callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class ChipsEarnedPopupAnimation : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private TextMeshProUGUI message;
    [SerializeField] private string titleLocalizeKey;
    [SerializeField] private string messageLocalizeKey;
    [SerializeField] private Button collectButton;

    public Action OnIntroAnimationFinish;
    public Action OnExitAnimationFinish;

    void Start()
    {
        title.text = titleLocalizeKey.Localize();
    }

    public void StartIntroAnimation(int chipsEarned)
    {
        animator.SetTrigger("PlayIntro");
        collectButton.enabled = true;
        // The string returned by Localize() on the message key is used as a format pattern, with
        // the chip count as its first argument.
        this.message.text = string.Format(messageLocalizeKey.Localize(), chipsEarned);
    }

    public void StartExitAnimation()
    {
        animator.SetTrigger("PlayExit");
        collectButton.enabled = false;
    }

    // CALLED FROM IN ANIMATION
    private void OnIntroAnimationDone()
    {
        if (OnIntroAnimationFinish != null)
        {
            OnIntroAnimationFinish();
        }
    }

    // CALLED FROM IN ANIMATION
    private void OnExitAnimationDone()
    {
        if (OnExitAnimationFinish != null)
        {
            OnExitAnimationFinish();
        }
    }
}
