/*
 * Scatters its child pieces as a burst effect. Awake records each child's local pose and hides the
 * object. Activate is ignored while the object is already active; otherwise it shows the object,
 * starts the particles, flings every child with the same impulse and torque, and schedules Restore
 * after afterTime seconds. Restore hides the object, stops the particles, and freezes each child
 * at its recorded pose.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeathBoxController : MonoBehaviour {

    [SerializeField]
    private ParticleSystem pSystem;

    private List<GameObject> boxSides=new List<GameObject>();

    private List<Vector3> boxSidesBasePositions = new List<Vector3>();

    private List<Quaternion> boxSidesBaseRotations = new List<Quaternion>();

    private void Awake()
    {
        for (int i=0; i<transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            boxSides.Add(t.gameObject);
            boxSidesBasePositions.Add(t.transform.localPosition);
            boxSidesBaseRotations.Add(t.transform.localRotation);
        }
        Restore();
    }

    public void Activate(Vector3 _hitVector, float afterTime)
    {
        if (gameObject.activeSelf)
            return;

        pSystem.enableEmission=true;
        pSystem.Play();
        // The hit direction is normalized to a length of 10, so impulse strength does not depend
        // on the caller's vector length; torque uses 100 along the same axis.
        _hitVector = _hitVector.normalized * 10f;
        gameObject.SetActive(true);
        foreach (GameObject go in boxSides)
        {
            go.collider.enabled = true;
            go.rigidbody.useGravity = true;
            go.rigidbody.isKinematic = false;
            go.rigidbody.AddForce(_hitVector, ForceMode.Impulse);
            go.rigidbody.AddTorque(_hitVector * 10f, ForceMode.Impulse);
        }
        Invoke("Restore", afterTime);
    }

    public void Restore()
    {
        gameObject.SetActive(false);
        pSystem.Stop();
        pSystem.enableEmission=false;
        // The index pairs each child with the pose recorded at the same position in Awake.
        int i=0;
        foreach (GameObject go in boxSides)
        {
            go.collider.enabled = false;
            go.rigidbody.velocity = Vector3.zero;
            go.rigidbody.angularVelocity = Vector3.zero;
            go.rigidbody.useGravity=false;
            go.rigidbody.isKinematic = true;
            go.transform.localPosition = boxSidesBasePositions[i];
            go.transform.localRotation = boxSidesBaseRotations[i];
            i++;
        }
    }
}
