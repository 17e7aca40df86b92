/*
 * Each LateUpdate resets the world rotation to the serialized Euler angles, after parents and
 * animations have moved it.
 */
using UnityEngine;

public class FixedRotationComponent : MonoBehaviour {

    [SerializeField]
    private Vector3 rotation;

    private void LateUpdate()
    {
        transform.eulerAngles = rotation;
    }
}
