using UnityEngine;

public class AutoMove : MonoBehaviour
{
    public GameObject go;
    Vector3[] v = new Vector3[40];
    float speed = 0.4f;
    bool Gool;
    int bangou;
    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < v.Length; i++)
        {
            v[i] = new Vector3(i, 0, 0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(Gool)
        {
            Debug.Log("ゴール");
            v[bangou].y = transform.position.y;
            this.transform.position = Vector3.MoveTowards(this.transform.position, v[0], speed);
        }
        else if(Input.GetKeyDown(KeyCode.D)&!Gool)
        {
            Gool= true ;
        }
    }
}
