/*
 * A projectile that Launch pushes once and that is destroyed on its first collision or 10 seconds
 * after it starts updating.
 */
using UnityEngine;


public class tama : MonoBehaviour
{
    public void Launch(Vector3 v)
    {
        gameObject.GetComponent<Rigidbody>().AddForce(v);
    }

    private void Update()
    {
        Destroy(gameObject, 10);
    }

    private void OnCollisionEnter(Collision collision)
    {
        Destroy(gameObject);
    }
}
