/*
 * Shows the four selectable craft on a ring around this object and lets the arrow keys turn the
 * ring, while three gauges show the attack, defence and speed of the current choice. Start looks
 * up Gage1 to Gage3 under setumeiwaku, spawns the models as children, and then calls IdouSyori,
 * which places them and fills the gauges. Pressing Z locks the choice until Escape is pressed, and
 * other scripts read it through KitaiNO.
 */
using UnityEngine;
using UnityEngine.UI;

public class Modelselct : MonoBehaviour
{
    public GameObject[] model = new GameObject[4];
    private int ModelNo;
    /// <summary>
    /// Stats for each craft, read at index ModelNo - 1; each value is passed unchanged to its
    /// gauge.
    /// </summary>
    private int[] Attack = { 3, 1, 3, 1 };
    private int[] defense = { 1, 3, 1, 1 };
    private int[] Speed = { 3, 2, 1, 2 };

    public GameObject setumeiwaku;

    private Gage[] gage = new Gage[3];

    private GameObject[] modeldata = new GameObject[4];

    /// <summary>
    /// Four ring slots, each 20 units from the centre at height 5, one on each side.
    /// </summary>
    private Vector3[] iti = new Vector3[4];

    /// <summary>
    /// While true, the arrow keys are ignored, so ModelNo stays fixed.
    /// </summary>
    bool selct;
    
    // Start is called before the first frame update
    void Start()
    {
        ModelNo = 1;

        for (int i = 0; i <gage.Length; i++)
        {
            // The children must be named Gage1, Gage2 and Gage3; gauge 0 shows attack, gauge 1
            // defence and gauge 2 speed.
            gage[i] = setumeiwaku.transform.Find($"Gage{i + 1}").GetComponent<Gage>();
        }

        iti[0] = new Vector3(0, 5, -20);
        iti[1] = new Vector3(20, 5, 0);
        iti[2] = new Vector3(0, 5, 20);
        iti[3] = new Vector3(-20, 5, 0);

        for (int i = 0; i < modeldata.Length; i++)
        {
            modeldata[i] = Instantiate(model[i]);
            modeldata[i].transform.position = iti[i];
            modeldata[i].transform.rotation = new Quaternion(0,180,0,0);
            modeldata[i].AddComponent<ModelRote>();
            modeldata[i].transform.parent = transform;
            
        }
        IdouSyori();

    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Z)&!selct)
        {
            selct = true;
        }

        if(selct)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                selct = false;
            }
            // This return also skips the arrow checks on the frame Z is pressed.
            return;
        }

        if(Input.GetKeyDown(KeyCode.RightArrow))
        {
            ModelNo++;
            IdouSyori();
            return;
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            ModelNo--;
            IdouSyori();
            return;
        }
    }

    /// <summary>
    /// Returns the selection numbered 1 to 4, which is one more than the index into the stat
    /// arrays.
    /// </summary>
    public int KitaiNO()
    {

        return ModelNo;
    }

    void IdouSyori()
    {
        
        // Model k goes to slot (k - ModelNo + 1) mod 4, so the chosen model stands in slot 0; for
        // example, ModelNo 2 puts model 1 in slot 0. Out-of-range values wrap by recursing: 0
        // becomes 4 and 5 becomes 1, so pressing right at 4 selects 1.
        switch (ModelNo)
        {
            case 0:
                ModelNo = 4;
                IdouSyori();
                break;

            case 1:
                modeldata[0].transform.position = iti[0];
                modeldata[1].transform.position = iti[1];
                modeldata[2].transform.position = iti[2];
                modeldata[3].transform.position = iti[3];
                break;

            case 4:
                modeldata[0].transform.position = iti[1];
                modeldata[1].transform.position = iti[2];
                modeldata[2].transform.position = iti[3];
                modeldata[3].transform.position = iti[0];
                break;

            case 3:
                modeldata[0].transform.position = iti[2];
                modeldata[1].transform.position = iti[3];
                modeldata[2].transform.position = iti[0];
                modeldata[3].transform.position = iti[1];
                break;

            case 2:
                modeldata[0].transform.position = iti[3];
                modeldata[1].transform.position = iti[0];
                modeldata[2].transform.position = iti[1];
                modeldata[3].transform.position = iti[2];
                break;

            default:
                ModelNo = 1;
                IdouSyori();
                break;
        }

        gage[0].dataIN(Attack[ModelNo - 1]);
        gage[1].dataIN(defense[ModelNo - 1]);
        gage[2].dataIN(Speed[ModelNo - 1]);

    }

}
