/*
 * Drains a health bar by 10 each time Hit is set, starting from a maximum of 300, 350 or 400
 * chosen by Lihesentaku (0 to 2).
 */
using UnityEngine;
using UnityEngine.UI;

public class UISy : MonoBehaviour
{
    public Image im;

    float[] LiheList = { 300,350, 400 };

    public int Lihesentaku;
    float Lihe;
    float MaxLihe;

    float Damage = 10;

    public bool Hit;
    // Start is called before the first frame update
    void Start()
    {
        Lihe = MaxLihe = LiheList[Lihesentaku];
    }

    // Update is called once per frame
    void Update()
    {
        if (Hit)
        {
            Hit = false;
            Lihe -= Damage;

            // For example, with a maximum of 300, one hit gives 290 / 300, about 0.97 fill.
            im.fillAmount = Lihe / MaxLihe;
        }

    }

}
