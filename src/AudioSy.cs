/*
 * Picks one background clip at start and plays it through the AudioSource on the same object. Tite
 * selects Title; otherwise StargNo 1 to 4 picks Starg1 to Starg4, and any other value keeps
 * whatever clip the AudioSource already had. Loop can only turn looping on.
 */
using UnityEngine;

public class AudioSy : MonoBehaviour
{
    public AudioClip Title;
    public AudioClip Starg1;
    public AudioClip Starg2;
    public AudioClip Starg3;
    public AudioClip Starg4;
    int BGMCount;
    public bool Tite;
    public bool Loop;
    AudioSource Audio;
    public int StargNo;
    // Start is called before the first frame update
    void Start()
    {
        Audio = this.GetComponent<AudioSource>();
        if(Loop)
        {
            Audio.loop= true;
        }
        if(Tite)
        {
            Audio.clip = Title;
        }
        else
        {
            // StargNo is read only here, so a value written after Start has run changes nothing.
            switch(StargNo)
            {
                case 1:
                    Audio.clip = Starg1;
                    break;
                case 2:
                    Audio.clip = Starg2;
                    break;
                case 3:
                    Audio.clip = Starg3;
                    break;
                case 4:
                    Audio.clip = Starg4;
                    break;
            }
            
        }
        Audio.Play();
    }


    // Update is called once per frame
    void Update()
    {

    }
}
