/*
 * Drives a roulette panel with DOTween. The panel slides in and out vertically, and the wheel
 * spins endlessly while spinning. On stop, the wheel eases to a requested angle and then lights up
 * the glow, rays and stars. State records the phase and is set by the spin, stop and reset
 * methods. Callers learn that the stop or exit sequence has ended through the two Action fields.
 */
using DG.Tweening;
using UnityEngine;

public class RouletteAnimation : MonoBehaviour
{
    [SerializeField] Transform rotableArea;
    [SerializeField] int loopsToStop;
    /// <summary>
    /// Degrees per second; one full turn while spinning takes 360 / rotationVelocity seconds.
    /// </summary>
    [SerializeField] float rotationVelocity;
    [SerializeField] Ease ease;

    [Header("Stop Position Variation")]
    [SerializeField] float minPositionVariation;
    [SerializeField] float maxPositionVariation;

    [Header("Fade")]
    [SerializeField] UnityEngine.UI.Image rouletteFadeImage;
    [SerializeField] UnityEngine.UI.Image backgroundFadeImage;
    [SerializeField] float backgroundFadeAlpha;
    [SerializeField] float fadeDuration;

    [Header("Glow")]
    [SerializeField] UnityEngine.UI.Image rouletteGlow;
    [SerializeField] float glowMaxScale;
    [SerializeField] float glowScaleDuration;

    [Header("Rays")]
    [SerializeField] UnityEngine.UI.Image rouletteRays;
    [SerializeField] float rayRotationDuration;

    [Header("Stars")]
    [SerializeField] StarsAnimation starsAnimation;

    public RouletteState State
    {
        get { return state; }
        set { state = value; }
    }

    private RouletteState state;


    private bool isStoping;
    private RectTransform rectTransform;

    public System.Action OnStoppingAnimationFinish;
    public System.Action OnRouletteExitAnimationDone;

    private const float COMPLETE_LOOP_IN_DEGREES = 360f;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }


    public void StartRouletteIntroAnimation()
    {
        // Moves to half the screen height over one second, centring the panel vertically in screen
        // space.
        rectTransform.DOMoveY(Screen.height / 2, 1);
        backgroundFadeImage.DOFade(backgroundFadeAlpha, fadeDuration);
    }

    public void StartRouletteExitAnimation()
    {
        backgroundFadeImage.DOFade(0, fadeDuration);
        // Moves to 1.5 screen heights, above the visible area, before the exit callback fires.
        Tweener tweener = rectTransform.DOMoveY(Screen.height * 1.5f, 1f);
        tweener.OnComplete(() => 
        {
            if (OnRouletteExitAnimationDone != null)
            {
                OnRouletteExitAnimationDone();
            }
        });
    }

    public void StartSpinAnimation()
    {
        State = RouletteState.Spinning;

        // Kills any running wheel tween, so a new spin does not stack on an earlier spin or stop
        // tween.
        rotableArea.DOKill();

        Tweener spinTween = rotableArea.DORotate(new Vector3(0, 0, COMPLETE_LOOP_IN_DEGREES), COMPLETE_LOOP_IN_DEGREES / rotationVelocity, RotateMode.WorldAxisAdd);
        spinTween.SetEase(Ease.Linear);
        // A loop count of -1 repeats the additive full turn forever, until StartStoppingAnimation
        // kills it.
        spinTween.SetLoops(-1);
    }

    void Start()
    {
        starsAnimation.enabled = false;
    }

    public void StartStoppingAnimation(float stopPositionInDegrees)
    {
        Debug.Log("[RouletteComponent] StopRotation: Stopping");
        State = RouletteState.Stopping;

        rotableArea.DOKill();

        // The turn adds loopsToStop extra full turns past the target angle, relative to the
        // current angle, plus one more turn when the target lies behind. Example: target 90,
        // loopsToStop 3 and current 270 give 1170 - 270 = 900, then 1260. The wheel ends at 270 +
        // 1260 = 1530, which is 90 modulo 360.
        float endPosition = stopPositionInDegrees + (loopsToStop * COMPLETE_LOOP_IN_DEGREES);
        float startPosition = rotableArea.eulerAngles.z;

        float currentRotation = endPosition - startPosition;

        if (stopPositionInDegrees - rotableArea.eulerAngles.z < 0)
        {
            currentRotation += COMPLETE_LOOP_IN_DEGREES;
        }

        float stopVariation = Random.Range(minPositionVariation, maxPositionVariation);

        currentRotation += stopVariation;

        // Duration is the time the turn would take at spin speed, then doubled for the eased
        // tween: at velocity 180, a 1270 degree turn takes about 7.1 s, so the tween runs about
        // 14.1 s.
        float currentRotationDuration = Mathf.Abs(currentRotation) / rotationVelocity;

        Tweener tween = rotableArea.DORotate(new Vector3(0, 0, currentRotation), currentRotationDuration * 2, RotateMode.WorldAxisAdd);
        tween.SetEase(ease);
        tween.OnComplete(() => 
        {
            // The fade image is rotated by the same random offset that was added to the wheel's
            // turn.
            rouletteFadeImage.rectTransform.eulerAngles = new Vector3(0, 0, stopVariation);

            rouletteFadeImage.DOFade(1, fadeDuration);
            rouletteGlow.DOFade(1, fadeDuration);

            Tweener glowTween = rouletteGlow.transform.DOScale(Vector3.one * glowMaxScale, glowScaleDuration);
            glowTween.SetLoops(-1, LoopType.Yoyo);
            glowTween.SetEase(Ease.Linear);

            rouletteRays.DOFade(1, fadeDuration);
            Tweener rayTween = rouletteRays.transform.DORotate(new Vector3(0, 0, COMPLETE_LOOP_IN_DEGREES), rayRotationDuration, RotateMode.WorldAxisAdd);
            rayTween.SetLoops(-1);
            rayTween.SetEase(Ease.Linear);

            // Enabling the component lets its Update start emitting stars.
            starsAnimation.enabled = true;

            if (OnStoppingAnimationFinish != null)
            {
                OnStoppingAnimationFinish();
            }

        });
    }

    public void SetDefaultState()
    {
        State = RouletteState.ReadyToSpin;

        // Alpha zero hides the overlays without disabling them, so they can fade back in after the
        // next stop.
        rouletteFadeImage.color = new Color(1, 1, 1, 0);
        rouletteGlow.color = new Color(1, 1, 1, 0);
        rouletteRays.color = new Color(1, 1, 1, 0);

        starsAnimation.enabled = false;
    }
}
