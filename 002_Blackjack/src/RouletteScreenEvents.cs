/*
 * Controls the bonus roulette screen from intro to exit. Awake reads the roulette reward manager,
 * lays out the wheel and records the starting balance; Start plays the intro and, when required, a
 * coach mark. The spin button moves the animation from ready to spinning and then to stopping, and
 * a ten-second realtime timeout stops the wheel on its own. Stopping picks and collects the
 * reward, turns the wheel to that section and, when the animation ends, shows the earned-chips
 * popup. Collect plays the chip burst and balance count-up; after the popup exits and a one-second
 * delay, the wheel exits and the roulette is unloaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Blackjack.Configuration;
using Blackjack.Player;
using Blackjack.Rewards;
using Manifesto.Audio;

public class RouletteScreenEvents : MonoBehaviour
{
    [SerializeField] private RouletteScreenView rouletteView;
    [SerializeField] private SpinButttonAnimation spinButtonAnimation;
    [SerializeField] private RouletteAnimation rouletteAnimation;
    [SerializeField] private BalanceAnimation balanceAnimation;
    [SerializeField] private ChipExplosionAnimation chipExplosionAnimation;
    [SerializeField] private ChipsEarnedPopupAnimation chipsEarnedPopupAnimation;
    [SerializeField] private Transform coachMarkContainer;
    [SerializeField] private BonusRouletteCoachMark bonusRouletteCoachMarkPrefab;
    
    /// <summary>
    /// Rotation per reward index, e.g. index 3 stops the wheel at 90 degrees.
    /// </summary>
    private const float ANGLE_BETWEEN_SECTIONS = 30f;
    private const float AUTOSTOP_ROULETTE_TIME = 10f;
    private const float DELAY_TO_EXIT = 1f;
    private RouletteRewardManager manager;
    private BonusRouletteCoachMark bonusRouletteCoachMark;
    private bool isDisplayingTutorial;
    /// <summary>
    /// Set when the wheel stops and read again in OnRouletteStop to show the matching reward value.
    /// </summary>
    private int rewardIndex;
    
    private AudioSource rouletteSpinningAudioSource;

    private Coroutine autoStopRouletteCoroutine;

    // Initializations
    void Awake()
    {
        manager = Wallet.Instance.Rewards.RouletteRewards;
        rouletteView.SetupRoulette(manager.Rewards);
        // The balance captured here is the starting point that the count-up animates from when
        // Collect sets the target.
        balanceAnimation.SetCurrentBalance(Wallet.Instance.Balance);

        TrackingManager.SendScreenTrackingEvent("roulette_bonus_screen_appear");
    }

    void Start()
    {
        if (BonusRouletteCoachMark.ShouldDisplayCoachMark())
        {
            isDisplayingTutorial = true;
            StartCoroutine(ShowBonusRouletteCoachMark());
        }
        rouletteAnimation.StartRouletteIntroAnimation();
    }

    public void OnRouletteButtonClick()
    {
        // Clicks in any other animation state are ignored, so the button cannot restart the wheel
        // or stop it twice.
        if (rouletteAnimation.State == RouletteState.ReadyToSpin)
        {
            if (bonusRouletteCoachMark != null)
            {
                bonusRouletteCoachMark.ExecuteNextCoachMarkStep();
            }
            rouletteAnimation.StartSpinAnimation();
            spinButtonAnimation.SetSpinButtonState(SpinButtonState.Stop);
            // The handle is kept so that a manual stop can cancel the timeout.
            autoStopRouletteCoroutine = StartCoroutine(StopButtonTimeOut());

            AudioSource buttonSource = AudioManager.Instance.Play(AudioManager.Instance.Data.RouletteButtonClick);
            buttonSource.loop = false;

            rouletteSpinningAudioSource = AudioManager.Instance.Play(AudioManager.Instance.Data.RouletteSpinning);
            // The spinning sound loops until StopRoulette stops this source.
            rouletteSpinningAudioSource.loop = true;

            TrackingManager.SendUserEvent("click_roulette_bonus_spin", "roulette");
        }
        else if (rouletteAnimation.State == RouletteState.Spinning)
        {
            StopRoulette();

            AudioSource buttonSource = AudioManager.Instance.Play(AudioManager.Instance.Data.RouletteButtonClick);
            buttonSource.loop = false;

            TrackingManager.SendUserEvent("click_roulette_bonus_stop", "roulette");
        }
    }

    public void OnCollectButtonClick()
    {
        chipExplosionAnimation.StartAnimation();
        balanceAnimation.SetTargetBalance(Wallet.Instance.Balance);
        chipsEarnedPopupAnimation.StartExitAnimation();
        // Subscribed here and removed in the handler, so the exit sequence runs once.
        chipsEarnedPopupAnimation.OnExitAnimationFinish += OnChipsEarnedExitFinish;

        AudioSource chipsSource = AudioManager.Instance.Play(AudioManager.Instance.Data.RouletteChipsExplosion);
        chipsSource.loop = false;

        TrackingManager.SendUserEvent("click_roulette_bonus_collect", "roulette");

        if (isDisplayingTutorial)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["screen"] = "tutorial";
            parameters["player_chips"] = Wallet.Instance.Balance.ToString();
            TrackingManager.SendAnalyticsEvent("tutorial_roulette_end", parameters);
        }
    }

    private void StopRoulette()
    {
        if (bonusRouletteCoachMark != null)
        {
            bonusRouletteCoachMark.HideCoachMark();
        }
        
        // When the timeout itself calls StopRoulette, this stops its own coroutine, which has no
        // further work to do.
        StopCoroutine(autoStopRouletteCoroutine);

        // The reward is chosen and collected before the stop animation starts; the animation only
        // lands on the index already chosen.
        rewardIndex = manager.SpinRoulette();
        manager.CollectReward();

        rouletteSpinningAudioSource.Stop();
        rouletteAnimation.StartStoppingAnimation(rewardIndex * ANGLE_BETWEEN_SECTIONS);
        spinButtonAnimation.SetSpinButtonState(SpinButtonState.Disable);
        // Unsubscribed in OnRouletteStop, so each stop shows the popup once.
        rouletteAnimation.OnStoppingAnimationFinish += OnRouletteStop;

        AudioSource stoppingSource = AudioManager.Instance.Play(AudioManager.Instance.Data.RouletteStopping);
        stoppingSource.loop = false;
    }

    private void OnRouletteStop()
    {
        rouletteAnimation.OnStoppingAnimationFinish -= OnRouletteStop;
        int rewardValue = manager.Rewards[rewardIndex].Value;
        chipsEarnedPopupAnimation.StartIntroAnimation(rewardValue);

        AudioSource congratSource = AudioManager.Instance.Play(AudioManager.Instance.Data.RouletteCongratulations);
        congratSource.loop = false;
    }

    private void OnChipsEarnedExitFinish()
    {
        chipsEarnedPopupAnimation.OnExitAnimationFinish -= OnChipsEarnedExitFinish;
        StartCoroutine(DelayedRouletteExit());
    }

    private IEnumerator DelayedRouletteExit()
    {
        // The realtime wait is not affected by Time.timeScale.
        yield return new WaitForSecondsRealtime(DELAY_TO_EXIT);
        rouletteAnimation.StartRouletteExitAnimation();
        rouletteAnimation.OnRouletteExitAnimationDone += OnRouleteExitDone;
    }

    private void OnRouleteExitDone()
    {
        rouletteAnimation.OnRouletteExitAnimationDone -= OnRouleteExitDone;
        NavigationManager.UnloadRoulette();
    }

    private IEnumerator StopButtonTimeOut()
    {
        yield return new WaitForSecondsRealtime(AUTOSTOP_ROULETTE_TIME);
        if (rouletteAnimation.State == RouletteState.Spinning)
        {
            StopRoulette();
        }
    }

    private IEnumerator ShowBonusRouletteCoachMark()
    {
        // Waits for the end of the current frame before creating the coach mark.
        yield return new WaitForEndOfFrame();
        bonusRouletteCoachMark = Instantiate(bonusRouletteCoachMarkPrefab);
        bonusRouletteCoachMark.ShowCoachMarkOnRoulleteScreen(coachMarkContainer);
    }
}
