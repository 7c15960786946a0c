/*
 * Runs the lobby before a match. A Space-driven sequence of screens collects the server address,
 * player name and model, then connects by TCP to a fixed port, lists four rooms, joins one and
 * switches to that room's server over TCP and UDP. After joining, data_zusin loops on a worker
 * task exchanging status strings and filling the shared fields and static results. Update on the
 * main thread reads the same flags to move through member confirmation and stage choice, and loads
 * Test_2 three seconds after the stage is fixed. Game_System reads the static fields in the next
 * scene.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System.Net.Sockets;
using System.Threading.Tasks;
using tuusin = System.tuusin;
using System.Runtime.InteropServices;
using System.Net;
using UnityEngine.SceneManagement;

public class GameSrat_System : MonoBehaviour
{
    static string IPdata;
    public static string PlayerName;

    /// <summary>
    /// Read by Game_System after the scene change: No is this client's 1-based player number,
    /// kitai_No the chosen model number, Stage_No the agreed stage, room_Ninzuu the head count and
    /// serverRoomport the room server's port.
    /// </summary>
    public static int No,
                         kitai_No,
                         Stage_No,
                         room_Ninzuu,
                         serverRoomport;
    /// <summary>
    /// Index i holds player i+1, written by the worker loop from the room server's replies;
    /// Game_System treats a model number of 0 as an empty slot.
    /// </summary>
    public static int[] zentai_kitaiNo = new int[8];
    public static string[] zentai_PlayerName = new string[8];
    string ip;
    int port;
    /// <summary>
    /// Once set, Update only waits for Space to reload the scene and skips every other step.
    /// </summary>
    bool erro;
    /// <summary>
    /// One-shot trigger: set by the third Space press and cleared by the connect step in the same
    /// frame.
    /// </summary>
    bool tusinON;
    /// <summary>
    /// Stop flag set by Escape or by Idou; it ends the data_zusin loop and stops the name refresh
    /// in Update.
    /// </summary>
    bool setuzokutaiki;
    /// <summary>
    /// Set either by the worker loop when the server reports state 2 or by stageSelect_Kaisi.
    /// </summary>
    bool MemberSet;//メンバーの読み込み//Load of member
    bool GameStart;
    Text[] zenin_PlayerNameHyouzi= new Text[8];//全員のPlayerName
    Text[] Room_Name= new Text[4];//部屋のなまえ
    /// <summary>
    /// Join permission per room from the first server reply; all start false, and RoomSelect
    /// ignores rooms marked false.
    /// </summary>
    bool[] nyusitudekiruka = new bool[4];
    bool stageSelectka;
    bool StageKakutei;
    bool NameIN;
    bool kitaiIN;
    int Stageselect_No;
    /// <summary>
    /// Lobby state sent in every data_zusin message: 1 in the room, 2 members fixed, 3 choosing a
    /// stage, 4 stage chosen; it is 0 until heyataikiON runs.
    /// </summary>
    int zyoutai;
    bool IPIN;
    /// <summary>
    /// Seconds accumulated since the stage was fixed; above 3 the scene changes.
    /// </summary>
    float idoutime;

    public  GameObject syokihyouzi;//最初表示
    public GameObject IPINg;
    public GameObject NameINg;
    public GameObject kitaiINg;
    public GameObject roomhyouzi;//部屋の表示活性オブジェクト
    public GameObject Stageselect;//ステージ選択の表示活性オブジェクト
    public Text IP;
    public Text Name; //名前の入力インプットフィールド  //Name Input filled of input
    public Text SystemText;  //Systemのテキスト //Text of System
    public Text SystemText2; //Systemのテキスト2 //Text of System 2
    /// <summary>
    /// Current TCP stream, replaced when switching from the lobby server to the room server.
    /// </summary>
    NetworkStream nst;
    Encoding ecn;
    IPAddress IPAddres;//自分のIPアドレス
    GameObject heyanaib;//部屋内のオブジェクト//room in object
    GameObject GameStartButton;

    public GameObject Starg_Img;
    public AudioClip BGM;
    Modelselct modelse;
    // Start is called before the first frame update
    void Start()
    {
        AudioSystem.AudioSourceIN();
        heyanaib = GameObject.Find("Playerhyouzi");             //部屋全体のオブジェクト
        GameStartButton= heyanaib.transform.Find("masterBottun").gameObject;
        modelse= kitaiINg.GetComponent<Modelselct>();   //モデルセレクトを取得
        // Room labels are found under Viewport/Content by child names 1 to 4, each with a Text
        // child; if any is missing, Find returns null and the chained call throws.
        for (int i = 1; i < Room_Name.Length+1; i++) //文字情報表示Room_Name取得
        {
            Room_Name[i - 1] = roomhyouzi.transform.Find("Viewport").transform.Find("Content").transform.Find(i.ToString()).transform.Find("Text").GetComponent<Text>();
        }
        // Player name labels come from children 1 to 8 of Playerhyouzi, child i going to index
        // i-1.
        for (int i = 1; i < zenin_PlayerNameHyouzi.Length + 1; i++) //文字情報表示zenin_PlayerName取得   8人分
        {
            zenin_PlayerNameHyouzi[i - 1] = heyanaib.transform.Find(i.ToString()).transform.Find("Text").GetComponent<Text>();
        }
        ecn = Encoding.UTF8;
        // Fixed port of the lobby server; room servers use the port given in the join reply.
        port = 2002;
        NameINg.SetActive(false);
        kitaiINg.SetActive(false);
        IPINg.SetActive(false);
        tusinON = false;
        heyanaib.SetActive(false);  //部屋内の表示非活性化
        roomhyouzi.SetActive(false);    //部屋表示非活性化
        SystemText.gameObject.SetActive(false);   //システムテキスト非活性化
        SystemText2.gameObject.SetActive(false);
        // The start button appears later in heyataikiON, and only for player 1.
        GameStartButton.SetActive(false);
        Stageselect.SetActive(false);
        Starg_Img.SetActive(false);
        Name.text = "Player";
        setuzokutaiki = false;
        AudioSystem.BGMPlaye(BGM,true);
    }

    // Update is called once per frame
    void Update()
    {
       
        // Escape works once: setting setuzokutaiki also stops the worker loop and the name
        // refresh, then the link is closed.
        if(Input.GetKeyDown(KeyCode.Escape)&!setuzokutaiki)  
        {
            Debug.Log("通信停止");                        //通信停止//Communication Stop
            setuzokutaiki = true;

            tuusin.tuusin.tuusinKill();//tcpClient停止
            nst?.Close();         
        }
        // Space reloads the current scene, which runs Start again, while static fields keep their
        // values.
        if (erro)                         //エラー処理//error process
        {
            if (Input.GetKeyDown(KeyCode.Space))   //スペースを押した時再起動
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);//シーンの再起動//Scene Reboot
                
            }
            return;
        }
        else
        {
            // F1 toggles the address screen, and only before the name and model steps have begun.
            if (Input.GetKeyDown(KeyCode.F1)&!NameIN&!kitaiIN&!IPIN)    //F1キー（IP変更）
            { IPIN = true;
                syokihyouzi.SetActive(false);
                IPINg.SetActive(true);
            }
            else if(Input.GetKeyDown(KeyCode.F1) & !NameIN & !kitaiIN & IPIN)
            {
                IPIN = false;
                syokihyouzi.SetActive(true);
                IPINg.SetActive(false);
                
            }
            // Space advances one step per press: name screen, model screen, then connection. The
            // else-if chain and flags let a single press move only one step.
            if (Input.GetKeyDown(KeyCode.Space)&!NameIN&!IPIN)       
            {
                NameIN = true;
                IP.transform.parent.gameObject.SetActive(false);   //親のオブジェクトを非活性にすることで子供のオブジェクトも非活性になる
                syokihyouzi.SetActive(false);
                NameINg.SetActive(true);
            }
            else if(Input.GetKeyDown(KeyCode.Space)&NameIN&!kitaiIN & !IPIN)
            {
                kitaiIN = true;
                NameINg.SetActive(false);
                kitaiINg.SetActive(true);
                

            }
            else if(Input.GetKeyDown(KeyCode.Space) & NameIN&kitaiIN & !IPIN & kitaiINg.activeSelf)
            {

                // Requiring kitaiINg to be active keeps later Space presses from starting a second
                // connection.
                kitaiINg.SetActive(false);
                tusinON = true;
            }
            
            if (tusinON) //通信開始
            {
                tusinON = false;
                 // Address, name and model are read from the inputs only at this moment.
                 ip = IP.text;          //Input FieldのText（IPアドレス）を取り出して代入
                PlayerName = Name.text;//Input FieldのText（ユーザネーム）を取り出して代入
                kitai_No=modelse.KitaiNO();
                try//接続できるか試してみる
                {
                    // The constructor connects synchronously, so this frame waits until the
                    // connection succeeds or fails.
                    TcpClient tcpClient = new TcpClient(ip,port);
                    nst =tcpClient.GetStream();//ストリーム取得
                    tuusin.tuusin.nstIN(nst); 
                    // The room list is '/'-separated entries of count_flag; for example
                    // 3_False/8_True shows Room_1 with 3 people, joinable, and Room_2 with 8, not
                    // joinable.
                    string[] split = tuusin.tuusin.TCPzyusinTime_NO().Split('/');
                    // Only as many rooms as the reply, the four labels and the permission array
                    // all allow are filled; entries without an underscore are skipped.
                    for (var i = 0; i < split.Length && i < Room_Name.Length && i < nyusitudekiruka.Length; i++)
                    {
                        var a = split[i].Split('_');
                        if (a.Length < 2) continue;
                        string b = "";
                        // A flag other than True or False leaves that room's permission unchanged
                        // and shows an empty status.
                        switch (a[1])
                        {
                            case "True":                         //入室不可
                                nyusitudekiruka[i] = false;
                                b = "入室  不可";
                                break;
                            case "False":                        //入室可能
                                nyusitudekiruka[i] = true;
                                b = "入室  可能";
                                break;                   
                        }
                        Room_Name[i].text = "Room_" + (1 + i) + "  " + a[0] + "人" +"  " + b;//部屋番号、人数、入室可否を表示
                        
                    }
                    roomhyouzi.SetActive(true);
                }
                catch //もし接続できなかったら
                {
                    erro = true;//接続エラーしたよ//connection error
                    SystemText.text = "サーバーに接続できませんでした" + "\n" + "\n" + "スペースを押してください"; //接続できませんでしたよ
                    tuusin.tuusin.tuusinKill();
                    SystemText.gameObject.SetActive(true);
                }
                // Returning skips the member, stage and scene checks for this frame.
                return;
            }
        }if(!setuzokutaiki&!MemberSet)//メンバー確定前は全員の名前を表示
        {
            for (int i = 0; i < zentai_PlayerName.Length; i++)   //全員分の名前を表示
            {
                zenin_PlayerNameHyouzi[i].text = zentai_PlayerName[i];
            }
        }
        // stageSelectka makes this run once even though MemberSet stays true.
        if(MemberSet&!stageSelectka)//メンバー確定
        {
            stageSelect_Kaisi();
        }
        // The trigger is set again every frame while waiting; after more than 3 seconds Idou loads
        // the next scene.
        if(StageKakutei)//ステージ確定
        {
            SystemText2.text = "ステージが決まりました";
            Starg_Img.SetActive(true);
            Starg_Img.GetComponent<Animator>().SetTrigger(Stage_No.ToString());
            idoutime += Time.deltaTime;
            if(idoutime >3)
            {
                Idou();
            }
        }
    }


    /// <summary>
    /// Takes a 0-based room index, sends it as text, and the lobby server's reply decides the
    /// outcome.
    /// </summary>
    public void RoomSelect(int i)//入室
    {
        // Rooms not marked joinable are ignored, including every room before the list has arrived.
        if(!nyusitudekiruka[i])return;//入室できない部屋なら何もしない
        tuusin.tuusin.TCPsosin($"{i}");
        
        roomhyouzi.SetActive(false);           //部屋の表示を消す
        
        string kano=tuusin.tuusin.TCPzyusinTime_NO();//サーバーからの返答
        // Replies 1111, 2222 and 3333 are rejections: each shows its message, ends the link and
        // sets erro, so only the Space restart remains.
        switch (kano)
        {
            case "1111":            //満室
                SystemText.text = "人数が最大のため接続できませんでした" + "\n" + "\n" + "スペースを押してください";  //接続できませんでしたよ
                tuusin.tuusin.tuusinKill();
                erro = true;
                nst.Close();
                break;
            case "2222":            //ゲーム開始中
                SystemText.text = "ゲームを開始しているため接続できませんでした" + "\n" + "\n" + "スペースを押してください";  //接続できませんでしたよ
                tuusin.tuusin.tuusinKill();
                erro = true;
                nst.Close();
                break;
            case"3333":
                SystemText.text = "部屋が存在しません" + "\n" + "\n" + "スペースを押してください";  //接続できませんでしたよ
                tuusin.tuusin.tuusinKill();
                erro = true;
                nst.Close();
                break;
            // Any other reply is taken as success and split on '_': field 0 is the room number,
            // field 2 the room server's port, field 3 its address; field 1 is not read.
            default:
                var seikou = kano.Split('_');
                SystemText.text = ("Room_" + seikou[0] + "に入室しました");
                serverRoomport = int.Parse(seikou[2]);
                ip = seikou[3];
                try//接続できるか試してみる
                {
                    //部屋のサーバーに接続//connection
                 
                    tuusin.tuusin.TCPKILL();
                    TcpClient tcpClient = new TcpClient(ip, serverRoomport);
                    nst = tcpClient.GetStream();//ストリーム取得
                    tuusin.tuusin.nstIN(nst);
                     
                    // The room server's first message is this client's player number; it must be
                    // 1-based, since it indexes No-1 below and 1 gets the start button.
                    No = int.Parse(tuusin.tuusin.TCPzyusi());   //自分のプレイヤーNoを受け取る
                    
                    Debug.Log(No);
                    // The status loop runs on a worker task, using the stream just registered,
                    // until setuzokutaiki is set.
                    Task.Run(() => data_zusin());
                }
                catch//もし接続できなかったら
                {
                    erro = true;//接続エラーしたよ
                    Debug.Log("TCPでのマスターサーバー接続不可");
                    SystemText.text = "サーバーに接続できませんでした" + "\n" + "\n" + "スペースを押してください"; //接続できませんでしたよ
                    tuusin.tuusin.tuusinKill();
                    SystemText.gameObject.SetActive(true);
                    // Leaving the switch here skips the UDP setup, but the system text is still
                    // shown below.
                    break;
                }
                string hostIp = string.Empty;
                // The first IPv4 address of this machine becomes the local UDP endpoint and is
                // also sent in every status message.
                foreach (var address in Dns.GetHostEntry(Dns.GetHostName()).AddressList)         //ローカル(LAN内)IPの調べ方
                {
                    if (address.AddressFamily == AddressFamily.InterNetwork)        //IPv4のアドレスを使う
                    {
                        hostIp = address.ToString();
                        break;
                    }
                }
                IPAddres = IPAddress.Parse(hostIp);

                
                // For example, room port 5000 and player number 3 give 5003 for the connected
                // client, while the second client binds locally to the room port itself.
                int ranPort = serverRoomport + No;      //部屋のポートとプレイヤーNoから送信先ポートを出す

                tuusin.tuusin.UDPIN(new UdpClient(ip, ranPort),new UdpClient(new IPEndPoint(IPAddres, serverRoomport)));
                Debug.Log("送信先ポート " + ranPort);
                Debug.Log("送信先ip " + ip);
                //UDP通信設定開始
                zentai_PlayerName[No-1] = "You:" + PlayerName;
                // The room view appears one second later, leaving the join message visible
                // meanwhile.
                Invoke("heyataikiON", 1);
                break;
        }
        SystemText.gameObject.SetActive(true);
    }
    /// <summary>
    /// Switches to the in-room view and sets state 1, which the worker loop reports from its next
    /// message on.
    /// </summary>
    void heyataikiON()
    {
        SystemText.gameObject.SetActive(false);//システムテキストを消す
        SystemText2.gameObject.SetActive(true);
        //部屋の表示をON
        heyanaib.SetActive(true);
        if (No == 1)
            GameStartButton.SetActive(true);
        
        zyoutai = 1;
    }
    /// <summary>
    /// Setting setuzokutaiki first ends the worker loop; the tuusin links are not closed here, and
    /// Game_System keeps using them.
    /// </summary>
    void Idou()
    {
        setuzokutaiki = true;
        SceneManager.LoadScene("Test_2");//Scene移行
    }
    /// <summary>
    /// Called from Update when the worker loop sees state 2, and public so it can also be called
    /// from outside; reports state 2 and opens stage choice after two seconds.
    /// </summary>
    public void stageSelect_Kaisi()
    {
        stageSelectka = true;
        MemberSet=true;
        zyoutai = 2;
        SystemText2.text = "メンバーを決定しました";
        if (No == 1)
        {
            GameStartButton.SetActive(false);

        }
        Invoke("StageselectON", 2);
    }   
    /// <summary>
    /// State 3 tells the room server this client is choosing a stage.
    /// </summary>
    void StageselectON()
    {
        zyoutai = 3;
        SystemText2.text = "ステージを選択してください";
        Stageselect.SetActive(true);
        heyanaib.SetActive(false);
    }
    /// <summary>
    /// The chosen number is carried in every later status message, and state 4 is reported while
    /// the server has not yet fixed the stage.
    /// </summary>
    public void stageSelect_No_IN(int i)
    {
        Stageselect_No = i;
        zyoutai = 4;
        Stageselect.SetActive(false);
        SystemText2.text = "ステージ選択を待っています" ;
    }
    /// <summary>
    /// Worker-task loop with one request and one reply per pass: it sends
    /// No_state_name_model_stage_address/ and parses the reply into shared fields until
    /// setuzokutaiki is set.
    /// </summary>
    private void data_zusin()
    {
        while (!setuzokutaiki)
        {
            string kano = "";

            try
            {
                Debug.Log("送信");
                tuusin.tuusin.TCPsosin($"{No}_{zyoutai}_{PlayerName}_{kitai_No}_{Stageselect_No}_{IPAddres}/");
                kano = tuusin.tuusin.TCPzyusi();
                Debug.Log(kano);
                // A reply of 11 carries no data, and the loop sends again at once.
                if (kano == "11") continue;
                // Entries are separated by '/' and fields by '_'; entries carrying this client's
                // own number are skipped.
                string[] a1 = kano.Split('/');
                for (int i = 0; i < a1.Length; i++)
                {
                    var a = a1[i].Split('_');
                    if (a[0] != No.ToString())
                        switch (a[0])
                        {
                            // Entry 0 is room-wide: field 1 state, field 2 head count, field 3
                            // stage. For example 0_3_4_2 stores 4 players and, the first time,
                            // stage 2 with StageKakutei set.
                            case "0":      //人数、メンバー確定、ステージセレクト
                                room_Ninzuu = int.Parse(a[2]);
                                // Only state 2 sets MemberSet, and nothing here clears it again.
                                if (!MemberSet)
                                {
                                    switch (a[1])
                                    {
                                        case "2":
                                            MemberSet = true;//メンバー確定
                                            break;
                                    }
                                }
                                // The stage is taken only once; later state 3 entries do not
                                // change it.
                                if(a[1]=="3"& !StageKakutei)
                                {
                                    Stage_No = int.Parse(a[3]);//ステージ番号を代入
                                    StageKakutei = true;//ステージ確定
                                }
                                    break;
                            // Entries 1 to 8 are players, stored at index number minus 1: for
                            // example 3_1_P3_2 stores name P3 and model 2 at index 2.
                            case "1":
                                zentai_PlayerName[0] = a[2];
                                zentai_kitaiNo[0] = int.Parse(a[3]);
                                break;
                            case "2":
                                zentai_PlayerName[1] = a[2];
                                zentai_kitaiNo[1] = int.Parse(a[3]);
                                break;
                            case "3":
                                zentai_PlayerName[2] = a[2];
                                zentai_kitaiNo[2] = int.Parse(a[3]);
                                break;
                            case "4":
                                zentai_PlayerName[3] = a[2];
                                zentai_kitaiNo[3] = int.Parse(a[3]);
                                break;
                            case "5":
                                zentai_PlayerName[4] = a[2];
                                zentai_kitaiNo[4] = int.Parse(a[3]);
                                break;
                            case "6":
                                zentai_PlayerName[5] = a[2];
                                zentai_kitaiNo[5] = int.Parse(a[3]);
                                break;
                            case "7":
                                zentai_PlayerName[6] = a[2];
                                zentai_kitaiNo[6] = int.Parse(a[3]);
                                break;
                            case "8":
                                zentai_PlayerName[7] = a[2];
                                zentai_kitaiNo[7] = int.Parse(a[3]);
                                break;
                        }
                }
            }
            catch (FormatException ex)
            {
                Debug.Log(ex);
                continue;
            }
            catch (IndexOutOfRangeException ex)
            {
                Debug.Log(ex);
                continue;
            }


        }    }}
