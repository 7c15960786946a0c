/*
 * On any collision, picks a random integer from 0 to 3 and writes it to the log; Start records the
 * starting position.
 */
using UnityEngine;

public class DamageTest : MonoBehaviour
{
    int itiy=1;

    int bulletCount;

    Vector3 point;

    // Start is called before the first frame update
    void Start()
    {
        point = transform.position;
    }

    // Update is called once per frame
    void Update()
    {

    }
    private void OnCollisionEnter(Collision collision)
    {

        bulletCount = Random.Range(0, 4);
        Debug.Log(bulletCount);

        if (collision.gameObject.GetComponent<otamesiPlayer>())
        {
        }
    }

}
