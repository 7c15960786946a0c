/*
 * Builds the match scene from the lobby's static results and keeps three worker loops running
 * while Gamemove is true. Start copies player number, name, model numbers and head count, then
 * starts a TCP status loop, a UDP receive loop and a UDP send loop. It also spawns this player's
 * model plus an Enemy_iti-driven model for each other occupied slot. The UDP receiver routes each
 * number_data entry to the matching Enemy_iti, or, for this client's own number, to the player
 * component.
 */
using System;
using System.Globalization;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using tuusin = System.tuusin;

public class Game_System : MonoBehaviour
{
    /// <summary>
    /// Model prefabs indexed by model number minus 1.
    /// </summary>
    public GameObject[] kitai = new GameObject[4];
    bool Gamemove = true;
    player plSy;
    /// <summary>
    /// Spawn points indexed by player number minus 1.
    /// </summary>
    public GameObject[] syutugen = new GameObject[8];
    GameObject[] aitekitai = new GameObject[8];
    /// <summary>
    /// Index i drives the opponent with player number i+1; slots without a model stay null.
    /// </summary>
    Enemy_iti[] Enemy_itiIN = new Enemy_iti[8];
    /// <summary>
    /// Status sent by tuusinSystem: 5 while setting up, 6 once StageIN has spawned everything.
    /// </summary>
    int zyoutai;
    int No, Ranking, kitaiNo, RoomNinzuu;
    string PlayerName;
    bool GameStart;
    int[] zentai_kitaiNo = new int[8];
    string[] zentainame = new string[8];
    // Start is called before the first frame update
    void Start()
    {
        zyoutai = 5;
        No = GameSrat_System.No;
        PlayerName = GameSrat_System.PlayerName;
        // kitai_No is a 1-based model number, so subtracting 1 gives the prefab index.
        kitaiNo = GameSrat_System.kitai_No-1;
        // Array assignment shares the same instances as GameSrat_System rather than copying them.
        zentai_kitaiNo = GameSrat_System.zentai_kitaiNo;
        zentainame = GameSrat_System.zentai_PlayerName;
        RoomNinzuu = GameSrat_System.room_Ninzuu;
        // The three loops start before StageIN runs and stop only when Gamemove becomes false.
        Task.Run(() => tuusinSystem());
        Task.Run(() => UDPitiIN());
        Task.Run(() => UDPitiOUT());
        StageIN(GameSrat_System.Stage_No);
    }

    // Update is called once per frame
    void Update()
    {
        // Clearing Gamemove also ends the three loops before quitting.
        if(Input.GetKeyDown(KeyCode.Escape)&Gamemove)
        {
            Gamemove= false;
            Application.Quit();
        }
    }

    private void StageIN( int stNo)
    {
        // Requires a scene object named AudioSy; the stage number selects its music.
        GameObject.Find("AudioSy").GetComponent<AudioSy>().StargNo = stNo;//ステージのBGMを渡す
        var obj = Instantiate(kitai[kitaiNo]);
        obj.transform.position = syutugen[No - 1].transform.position;
        // The player component added here is what receives this client's own UDP entries.
        obj.AddComponent<player>();
        plSy = obj.GetComponent<player>();
        obj.name = "Player";
        obj.tag = "Player";
        for (int i = 0; i < zentai_kitaiNo.Length; i++)
        {
            // A model number of 0 marks a slot with no opponent.
            if (zentai_kitaiNo[i] != 0)
            {
                aitekitai[i] = Instantiate(kitai[zentai_kitaiNo[i] - 1]);
                // Opponents are named Enemy_1 to Enemy_8 by player number.
                aitekitai[i].name = "Enemy_" + (i + 1);
                aitekitai[i].AddComponent<Enemy_iti>();
                Enemy_itiIN[i] = aitekitai[i].GetComponent<Enemy_iti>();
                Enemy_itiIN[i].nameIn(zentainame[i]);
            }
        }
        zyoutai = 6;
    }
    /// <summary>
    /// Last state handed in through Playerdata_IN and read by the send loop; null before the first
    /// call.
    /// </summary>
    Tuple<Vector3, Quaternion, int, int> Playerdata;
    /// <summary>
    /// Sends No_ followed by the PlayerTr text in a loop with no pause; before any Playerdata_IN
    /// call PlayerTr returns an empty string, so only the number and underscore go out.
    /// </summary>
    void UDPitiOUT()
    {
        while (Gamemove)
        {
            try
            {
                tuusin.tuusin.UDPsousin($"{No}_{PlayerTr(Playerdata)}");
            }
            catch
            {
                Debug.Log("送信エラー");
              
            }
        }
        
    }
    void UDPitiIN()
    {
        while (Gamemove)
        {
            // One datagram may hold several '/'-separated entries; trimming the trailing '/' first
            // avoids parsing an empty entry.
            string ka = tuusin.tuusin.UDPzyusin().TrimEnd('/');

            foreach (var kai in ka.Split('/'))
            {

                string[] ne = kai.Split('_');
                try
                {
                    // Other players' entries go to the Enemy_iti at index number minus 1; number 0
                    // and unknown numbers are ignored.
                    if (int.Parse(ne[0]) != No)
                    {

                       
                        switch (ne[0])
                        {
                            case "0":
                                break;
                            case "1":
                                Enemy_itiIN[0].iti_IN(aiteTr(ne[1]));
                                break;
                            case "2":
                                Enemy_itiIN[1].iti_IN(aiteTr(ne[1]));
                                break;
                            case "3":
                                Enemy_itiIN[2].iti_IN(aiteTr(ne[1]));
                                break;
                            case "4":
                                Enemy_itiIN[3].iti_IN(aiteTr(ne[1]));
                                break;
                            case "5":
                                Enemy_itiIN[4].iti_IN(aiteTr(ne[1]));
                                break;
                            case "6":
                                Enemy_itiIN[5].iti_IN(aiteTr(ne[1]));
                                break;
                            case "7":
                                Enemy_itiIN[6].iti_IN(aiteTr(ne[1]));
                                break;
                            case "8":
                                Enemy_itiIN[7].iti_IN(aiteTr(ne[1]));
                                break;
                            default:
                                
                                break;
                        }
                    }
                    else
                    {
                        // The own entry is read from comma fields 9 and 10, beyond the nine fields
                        // PlayerTr sends.
                        var aa = ne[1].Split(',');
                        plSy.Playerdata_IN(int.Parse(aa[9]),int.Parse( aa[10]));

                    }
                }
                catch
                {
                    Debug.Log("変換エラー");
                }
               
            }
        }
    }
    /// <summary>
    /// Reports status to the TCP server each pass; a reply whose second '/'-separated field is 4
    /// sets GameStart once, while 11 or any exception starts the next pass.
    /// </summary>
    void tuusinSystem()
    {
        while (Gamemove)
        {
            try
            {
                tuusin.tuusin.TCPsosin($"{No}_{zyoutai}");
                string kano = tuusin.tuusin.TCPzyusi();
                if (kano == "11") continue;
                var a = kano.Split('/');
                switch (a[1])
                {
                    case "4":
                        if (!GameStart)
                        {
                            GameStart = true;

                        }
                        break;
                    default: break;
                }
            }
            catch
            {
                
            }

        }
    }

    string PlayerTr(Tuple<Vector3, Quaternion, int, int> tp)
    {
        try
        {
            // Invariant formatting keeps '.' as the decimal mark, matching aiteTr's invariant
            // parsing on any locale.
            return FormattableString.Invariant($"{tp.Item1.x},{tp.Item1.y},{tp.Item1.z},{tp.Item2.x},{tp.Item2.y},{tp.Item2.z},{tp.Item2.w},{tp.Item3},{tp.Item4}");

        }
        catch
        {
            Debug.Log("変換エラー");
            return "";
        }
    }

    /// <summary>
    /// A new tuple is stored on each call, so the send loop reads either the whole old state or the
    /// whole new one.
    /// </summary>
    public void Playerdata_IN(Vector3 tr,Quaternion rote,int attack,int des)
    {
        try { 
        Playerdata = new Tuple<Vector3, Quaternion, int, int>(tr, rote, attack, des);
        }
        catch 
        {
            Debug.Log("代入エラー");
        }
    }

    /// <summary>
    /// Reverses PlayerTr: fields 0-2 position, 3-6 rotation, 7 attack, 8 defeat; 1,2,3,0,0,0,1,1,0
    /// gives position (1,2,3), identity rotation, attack 1, defeat 0.
    /// </summary>
    Tuple<Vector3, Quaternion, int,int> aiteTr(string s)
    {
        string[] sp = s.Split(',');

        return new Tuple<Vector3, Quaternion, int,int>(new Vector3(float.Parse(sp[0], CultureInfo.InvariantCulture), float.Parse(sp[1], CultureInfo.InvariantCulture), float.Parse(sp[2], CultureInfo.InvariantCulture)), new Quaternion(float.Parse(sp[3], CultureInfo.InvariantCulture), float.Parse(sp[4], CultureInfo.InvariantCulture), float.Parse(sp[5], CultureInfo.InvariantCulture), float.Parse(sp[6], CultureInfo.InvariantCulture)), int.Parse(sp[7]),int.Parse(sp[8]));

    }
}
