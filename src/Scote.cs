/*
 * Keeps a score from finishing rank and kills, with a kill multiplier that steps up on each kill
 * and drops back to zero after 10 seconds without one. It shows the multiplier, its timer and the
 * score.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scote : MonoBehaviour
{
    public Slider sl;

    public Text te;
    public Text te2;
    float Score;

    float[] Killbairitu = { 0, 1.2f, 1.4f, 1.6f, 1.8f, 2f };
    float[] GoolScore = { 8, 7, 6, 5, 4, 3, 2, 1 };
    float OneScore = 10;

    float MaxbairituTime = 10;
    float bairituTime;
    int bairitu;
    int Maxbairitu;

    /// <summary>
    /// Set by other code; ScoreSystem uses each flag once and then clears it.
    /// </summary>
    public bool Kill;
    public bool Gool;

    public int Rank;


    // Start is called before the first frame update
    void Start()
    {
        Maxbairitu = Killbairitu.Length - 1;
    }

    // Update is called once per frame
    void Update()
    {
        sl.value = bairituTime;
        te.text = "倍率 ×" + Killbairitu[bairitu];
        te2.text = "スコア " + Score;
        ScoreSystem();
    }

    public void ScoreSystem()
    {
        if(Gool)
        {
            Gool = false;
            // Rank must be 1 to 8: rank 1 adds 8 and rank 8 adds 1.
            Score += GoolScore[Rank - 1];
        }
        if (Kill)
        {
            Kill = false;
            // The first kill adds 10 × 1.2 = 12; from the fifth kill on, each adds 20, because the
            // index stops at the last entry.
            if (bairitu != Maxbairitu)
            {
                bairitu++;
            }
            Score += OneScore*Killbairitu[bairitu];
            bairituTime = MaxbairituTime;
        }
        if (bairitu != 0)
        {
            bairituTime -= Time.deltaTime;
            if (bairituTime <= 0)
            {
                bairituTime = 0;
                bairitu = 0;
            }
        }
    }

}
