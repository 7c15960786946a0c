/*
 * Moves a test object with the arrow keys, lets the D key kill it, and respawns it five seconds
 * after it dies or falls below y = -5. Death hides the mesh, disables the collider and makes the
 * body kinematic; respawn undoes those steps and restores health to 20.
 */
using UnityEngine;

public class otamesiPlayer : MonoBehaviour
{
    /// <summary>
    /// Respawn points at (i, 0.5, 0) for i from 0 to 59, filled in Start.
    /// </summary>
    Vector3[] v = new Vector3[60];
    [SerializeField]
    
    private int myHealth = 20;
    private MeshRenderer mes;

    private Rigidbody rig;



    private BoxCollider bx;
    private bool des;

    private float time;


    [SerializeField]
    Vector3 risuponiti;
    /// <summary>
    /// Picks the respawn point in v, so it must stay between 0 and 59.
    /// </summary>
    public int vhit;
    // Start is called before the first frame update
    void Start()
    {
        bx = GetComponent<BoxCollider>();
        rig = GetComponent<Rigidbody>();
        mes = GetComponent<MeshRenderer>();
        risuponiti = transform.position;
        for (int i = 0; i < v.Length;i++)
        {
            v[i] = new Vector3(i, 0.5f, 0);
        }
    }


    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow) && !des)
        {
            // Each step is 0.1 units per frame, so the speed depends on the frame rate.
            transform.position += new Vector3(0, 0, 0.1f);
        }
        if (Input.GetKey(KeyCode.DownArrow) && !des)
        {
            transform.position += new Vector3(0, 0, -0.1f);
        }

        if (Input.GetKey(KeyCode.RightArrow) && !des)
        {
            transform.position += new Vector3(0.1f, 0, 0);

        }
        if (Input.GetKey(KeyCode.LeftArrow) && !des)
        {
            transform.position += new Vector3(-0.1f, 0, 0);
        }
        if (Input.GetKey(KeyCode.D) && !des)
        {
            des = true;
            myHealth = 0;
            mes.enabled = false;
            bx.enabled = false;
            rig.isKinematic = true;
        }

        // A fall also runs the timer without marking the object dead, so it can still move until
        // it is placed at v[vhit].
        if (transform.position.y <= -5 || des)
        {
            time += Time.deltaTime;
            if (time >= 5)
            {
                time = 0;
                myHealth = 20;
                transform.position = v[vhit];
                mes.enabled = true;
                bx.enabled = true;
                rig.isKinematic = false;
                rig.velocity = new Vector3(0, 0, 0);
                des = false;

            }
        }
    }
        
}
