/*
 * Shows a fixed label at start and a three-step gauge. dataIN(n) activates the first n of i1, i2
 * and i3 and deactivates the rest, for n from 0 to 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gage : MonoBehaviour
{
    public GameObject i1;
    public GameObject i2;
    public GameObject i3;
    public Text bun;
    public string hyouziText;
    // Start is called before the first frame update
    void Start()
    {
        bun.text = hyouziText;
    }

    public void dataIN(int i) 
    {
        switch (i)
        {
            case 0:
                i1.SetActive(false);
                i2.SetActive(false);
                i3.SetActive(false);
                break;
            case 1:
                i1.SetActive(true);
                i2.SetActive(false);
                i3.SetActive(false);
                break;
            case 2:
                i1.SetActive(true);
                i2.SetActive(true);
                i3.SetActive(false);
                break;
            case 3:
                i1.SetActive(true);
                i2.SetActive(true);
                i3.SetActive(true);

                break;
            // Values outside 0 to 3 leave the gauge exactly as it was.
            default:
                break;
        }
    }
}
