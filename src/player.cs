/*
 * Drives one craft from keyboard input, fires shots, and handles death and respawn. Every frame it
 * sends its position, rotation, attack flag and death flag to Game_System, and hits and the goal
 * come back through Playerdata_IN. After the goal the craft stops responding. After death it
 * hides, stops colliding, and reappears at the origin with full health two seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class player : MonoBehaviour
{
    private MeshRenderer mes;
    private Rigidbody Rig;
    private BoxCollider bx;

    private GameObject utu;
    private GameObject tama;

    

    private Game_System system;

    private Text zyuniT;

    float speed;
    float RoteSpeed;

    float x;
    float z;

    float kamera_X;
    float kamera_z;

    int Attack;
    int Hit;

    public int HP;

    int zyuni;
    int des;

    bool Gool;
    bool Des;

    Vector3 idou;
    Vector3 idou2;

    float LisTime;
    float LisponTime;
    void Start()
    {
        mes = GetComponent<MeshRenderer>();
        Rig = GetComponent<Rigidbody>();
        bx = GetComponent<BoxCollider>();
        // Relies on scene objects named Text and System, a child named utu used as the muzzle, and
        // a Tama prefab in a Resources folder.
        zyuniT = GameObject.Find("Text").GetComponent<Text>();
        system = GameObject.Find("System").GetComponent<Game_System>();
        utu  = transform.Find("utu").gameObject;
        tama = Resources.Load("Tama")as GameObject;
        speed = 10f;
        RoteSpeed = 5f;
        HP = 5;
        LisponTime = 2;

    }

    // Update is called once per frame
    void Update()
    {

        // This is sent before the goal and death checks, so the system keeps getting data while
        // the craft is frozen or dead; des is 1 while dead and 0 otherwise.
        system.Playerdata_IN(transform.position, transform.rotation, Attack, des);

        if (Gool)
        {
            return;
        }
        

        // Hiding the mesh, making the body kinematic and disabling the collider take the craft out
        // of play until it respawns.
        if (HP<=0&!Des) {

            HP = 0;
            Des = true;
            mes.enabled = false;
            Rig.isKinematic = true;
            bx.enabled = false;
        }

        if (Des)
        {
            des = 1;
            LisTime += Time.deltaTime;
            if(LisTime>LisponTime)
            {
                transform.position = new Vector3(0, 0, 0);
                des = 0;
                LisTime = 0;
                HP = 5;
                mes.enabled = true;
                Rig.isKinematic = false;
                bx.enabled = true;
                Des = false;
                
            }
            return;
        }

        x = Input.GetAxisRaw("Horizontal");
        z = Input.GetAxisRaw("Vertical");

        if (Input.GetKey(KeyCode.Alpha1))
        {
            kamera_X = 1;
        }
        else if (Input.GetKey(KeyCode.Alpha2))
        {
            kamera_X = -1;
        }
        else
        {
            kamera_X = 0;
        }

        if (Input.GetKey(KeyCode.Alpha3))
        {
            kamera_z = 1;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            kamera_z = -1;
        }
        else
        {
            kamera_z = 0;
        }
        

        idou = transform.forward * z * speed * Time.deltaTime;

        if(kamera_X!=0)
        {
            // Turns 5 degrees per frame, not per second.
            transform.Rotate(0f, kamera_X * RoteSpeed, 0f);
        }

        transform.position += idou;
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Cancelling first means each new shot restarts the 0.1 second window in which Attack
            // reads 1.
            CancelInvoke("AttackStop");
            Attack = 1;
            GameObject t = Instantiate(tama);
            t.transform.position = utu.transform.position;
            t.GetComponent<tama>().Launch(utu.transform.forward * 1000);
            Invoke("AttackStop", 0.1f);
        }


    }


    void AttackStop()
    {
        Attack = 0;
    }

    /// <summary>
    /// Hit codes: 1 takes 1 HP, 2 takes 2 HP, 3 kills at once, and any other value is ignored. Hits
    /// are ignored while dead, but the goal flag still applies.
    /// </summary>
    public void Playerdata_IN(int hit,int gool)
    {
        if (gool == 1)
        {
            Gool = true;
            zyuniT.text = "ゴール";
        }
        if(Des)
        {
            return;
        }
        switch (hit)
        {
            default:
                break;
            case 1:
                HP -= 1;
                break;
            case 2:
                HP -= 2;
                break;
            case 3:
                HP = 0;
                break;
        }
    }

}
