/*
 * Counts a displayed dollar balance toward a new target over a fixed time. SetCurrentBalance shows
 * a value at once. SetTargetBalance stores the target, derives a signed per-second speed from the
 * gap and animationDuration, and starts a coroutine that moves currentBalance a little each frame
 * until it reaches the target.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BalanceAnimation : MonoBehaviour
{
    [SerializeField] private Text balanceText;
    [SerializeField] private float animationDuration;

    private float animationSpeed;
    private float currentBalance;
    private int targetBalance;
    private float targetChipsDifference;

    /// <summary>
    /// Dollar sign, then the number grouped in thousands with no decimals, so 1234.6 shows as
    /// $1,235.
    /// </summary>
    private const string BALANCE_FORMAT = "${0:#,0}";

    public void SetCurrentBalance(float balance)
    {
        currentBalance = balance;
        balanceText.text = string.Format(BALANCE_FORMAT, currentBalance);
    }

    public void SetTargetBalance(int targetBalance)
    {
        this.targetBalance = targetBalance;
        targetChipsDifference = targetBalance - this.currentBalance;
        // Signed chips per second: going from 100 to 600 over 2 s gives 250, which is about 5
        // chips in a 0.02 s frame.
        animationSpeed = targetChipsDifference / animationDuration;

        StartCoroutine(UpdateBalance());
    }

    private IEnumerator UpdateBalance()
    {
        while (Mathf.Abs(targetChipsDifference) > 0f)
        {
            float deltaChips = Mathf.Abs(animationSpeed * Time.unscaledDeltaTime);
            targetChipsDifference = targetBalance - currentBalance;

            // Limits the last step to the remaining gap, so the balance stops exactly on the
            // target instead of overshooting, and the loop condition reaches zero.
            if (Mathf.Abs(targetChipsDifference) < deltaChips)
            {
                deltaChips = Mathf.Abs(targetChipsDifference);
            }

            if (targetChipsDifference > 0f)
            {
                currentBalance += deltaChips;
                targetChipsDifference -= deltaChips;
            }
            else
            {
                currentBalance -= deltaChips;
                targetChipsDifference += deltaChips;
            }

            balanceText.text = string.Format(BALANCE_FORMAT, Mathf.RoundToInt(currentBalance));
            yield return new WaitForEndOfFrame();
        }

        balanceText.text = string.Format(BALANCE_FORMAT, targetBalance);
    }
}
