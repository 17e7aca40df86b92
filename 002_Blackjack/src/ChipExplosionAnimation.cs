/*
 * Bursts a pool of chip objects outward from this transform and reports when their lifetime is
 * over. Awake instantiates numberOfChips hidden chips as children. StartAnimation gives each chip
 * a random velocity and spin and runs one coroutine per chip. It also runs a separate timer
 * coroutine that calls the stored callback after chipLifeTime real seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChipExplosionAnimation : MonoBehaviour
{
    [SerializeField] private Transform[] chipPrefab;
    [SerializeField] private float explosionForce;
    [SerializeField] private float chipLifeTime = 2f;
    [SerializeField] private int numberOfChips;

    private List<Transform> chipList;
    private Action OnAnimationEndCallback;

    private void Awake()
    {
        chipList = new List<Transform>();

        for (int i = 0; i < numberOfChips; ++i)
        {
            // Cycles through the prefabs: with two prefabs and five chips the indices are 0, 1, 0,
            // 1, 0.
            int index = i % chipPrefab.Length;
            Transform chip = Instantiate(chipPrefab[index], transform.position, Quaternion.identity, transform);
            chip.gameObject.SetActive(false);
            chipList.Add(chip);
        }
    }

    public void StartAnimation(Action onAnimationEnd = null)
    {
        OnAnimationEndCallback = onAnimationEnd;

        for (int i = 0; i < numberOfChips; ++i)
        {
            Transform chip = chipList[i];
            chip.gameObject.SetActive(true);

            float x = UnityEngine.Random.Range(-0.5f, 0.5f) * explosionForce;
            float y = UnityEngine.Random.Range(-0.5f, 0.5f) * explosionForce;
            // z is drawn between -1 and -0.3 times the force, so with a positive force every chip
            // heads toward negative z, while x and y spread either way.
            float z = UnityEngine.Random.Range(-0.3f, -1f) * explosionForce;
            Vector3 forceVector = new Vector3(x, y, z);

            float xRotation = UnityEngine.Random.Range(-360f, 360f);
            float yRotation = UnityEngine.Random.Range(-360f, 360f);
            float zRotation = UnityEngine.Random.Range(-360f, 360f);
            Vector3 rotationVector = new Vector3(xRotation, yRotation, zRotation);

            StartCoroutine(DoChipAnimation(chip, forceVector, rotationVector));
        }

        StartCoroutine(OnAnimationEnd());
    }

    private IEnumerator DoChipAnimation(Transform chip, Vector3 forceVector, Vector3 rotationVector)
    {
        float lifeTime = 0f;

        // Moves by velocity times unscaled frame time, so the motion keeps its speed even when
        // timeScale is zero. The chip is destroyed once its lifetime is used up.
        while (lifeTime < chipLifeTime)
        {
            lifeTime += Time.unscaledDeltaTime;
            chip.transform.position += forceVector * Time.unscaledDeltaTime;
            chip.transform.Rotate(rotationVector * Time.unscaledDeltaTime);

            yield return new WaitForEndOfFrame();
        }

        Destroy(chip.gameObject);
    }

    private IEnumerator OnAnimationEnd()
    {
        // Runs alongside the chip coroutines, so the callback fires at about the time the chips
        // are destroyed.
        yield return new WaitForSecondsRealtime(chipLifeTime);

        if(OnAnimationEndCallback != null)
        {
            OnAnimationEndCallback();
        }
    }
}
