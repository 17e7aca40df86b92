/*
 * Emits UI star images from this object's position. Each star flies in a random direction for half
 * the screen width while it pulses in scale and spins, fades out near the end of its flight, and
 * is then destroyed. Update spawns at most one star per frame, limited by the emission interval
 * and by maxInstanceNumber live stars. starsCount rises on spawn and falls when a star's move
 * completes. Emission runs only while the component is enabled, which RouletteAnimation toggles.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class StarsAnimation : MonoBehaviour
{
    [Header("Movement Settings")]
    [SerializeField] UnityEngine.UI.Image starPrefab;
    [SerializeField] int maxInstanceNumber;
    [SerializeField] int starsPerSeconds;

    [Header("Scale Settings")]
    [SerializeField] float maxScale;
    [SerializeField] float scaleAnimationDuration;
    [SerializeField] float rotationAnimationDuration;

    private int starsCount;
    private float starsInterval;
    private float lastStarEmittedTime;
    private float startFadeDelay;
    private float starSpeed;

    private const float SCREEN_DISPLACEMENT_FACTOR = 0.5f;
    private const float SCREEN_VELOCITY_FACTOR = 0.4f;
    private const float MOVEMENT_DURATION_FACTOR = 0.8f;

    private void Awake()
    {
        UpdateEmittionValues();

        // Speed and distance both scale with screen width, so each flight lasts 0.5 / 0.4 = 1.25 s
        // on any screen. The fade then starts at 1.25 × 0.8 = 1.0 s, leaving a 0.25 s fade.
        starSpeed = Screen.width * SCREEN_VELOCITY_FACTOR;
        startFadeDelay = (Screen.width * SCREEN_DISPLACEMENT_FACTOR / starSpeed) * MOVEMENT_DURATION_FACTOR;
    }

    void Update()
    {
        UpdateEmittionValues();

        // Compares against unscaled time; with starsPerSeconds 20, a new star can appear at most
        // every 0.05 s.
        if (starsCount < maxInstanceNumber && lastStarEmittedTime + starsInterval < Time.unscaledTime)
        {
            UnityEngine.UI.Image currentStar = Instantiate(starPrefab, transform.position, Quaternion.identity);
            Transform newStarTransform = currentStar.transform;

            newStarTransform.SetParent(transform);
            newStarTransform.localPosition = Vector3.zero;
            newStarTransform.localScale = Vector3.one;

            float currentStarRotation = Random.Range(0f, 360f);
            newStarTransform.eulerAngles = Vector3.forward * currentStarRotation;

            float currentMovementDegree = Random.Range(0f, 360f);
            Vector2 currentMovementDirection = DegreeToVector2(currentMovementDegree).normalized;
            Vector3 currentMovementDisplacement = (Vector3)currentMovementDirection * Screen.width * SCREEN_DISPLACEMENT_FACTOR;

            Vector3 finalPosition = (newStarTransform.transform.position + currentMovementDisplacement);
            float animationDuration = currentMovementDisplacement.magnitude/ starSpeed;

            Tweener movementTween = newStarTransform.DOMove(finalPosition, animationDuration);
            movementTween.SetEase(Ease.Linear);
            movementTween.OnComplete(() => 
            {
                // A star frees its slot only when its full flight ends, about 1.25 s after it
                // spawned.
                starsCount--;
                Destroy(newStarTransform.gameObject);
            });

            Tweener scaleTween = newStarTransform.DOScale(Vector3.one * maxScale, scaleAnimationDuration);
            scaleTween.SetEase(Ease.Linear);
            scaleTween.SetLoops(-1, LoopType.Yoyo);

            Tweener rotationTween = newStarTransform.DORotate(Vector3.forward * 360, rotationAnimationDuration, RotateMode.WorldAxisAdd);
            rotationTween.SetEase(Ease.Linear);
            rotationTween.SetLoops(-1);

            float fadeOutDuration = animationDuration - startFadeDelay;
            StartCoroutine(DelayedFadeOut(currentStar, startFadeDelay, fadeOutDuration));

            starsCount++;
            lastStarEmittedTime = Time.unscaledTime;
        }
    }

    private IEnumerator DelayedFadeOut(UnityEngine.UI.Image star, float delay, float fadeOutDuration)
    {
        yield return new WaitForSeconds(delay);

        // The star may be destroyed before the delay ends; Unity's null check then skips the fade.
        if (star != null)
        {
            Tweener fadeTween = star.DOFade(0f, fadeOutDuration);
            fadeTween.SetEase(Ease.Linear);
        }
    }

    private void UpdateEmittionValues()
    {
        // With starsPerSeconds at 0, the float division gives infinity, so the interval test in
        // Update never passes and no stars spawn.
        starsInterval = 1f / starsPerSeconds;
    }

    public Vector2 RadianToVector2(float radian)
    {
        return new Vector2(Mathf.Cos(radian), Mathf.Sin(radian));
    }

    public Vector2 DegreeToVector2(float degree)
    {
        return RadianToVector2(degree * Mathf.Deg2Rad);
    }

}
