/*
 * Moves the object with the arrow keys and applies item effects chosen by index through Damage,
 * which GetItem pickups call. Index 1 raises speed to 5, and Update puts speed back to 1 once more
 * than sokudokouka seconds have passed since that pickup.
 */
using System.Collections.Generic;
using UnityEngine;


public class Player_controller : MonoBehaviour
{
    [SerializeField]
    	private ItemDataBase itemDataBase;//ItemDataBaseを取るルール

    [SerializeField]
    	private int hp = 1000;//HP
    private Dictionary<Item, int> numOfItem = new Dictionary<Item, int>();
    [SerializeField]
    	private float idouryou = 0.1f; //移動量
    [SerializeField]
    	private int bougyo = 100; //防御量
    [SerializeField]
    	private int kaihuku = 100;//回復量
    [SerializeField]
    	private int speed = 1; //普通のスピードは１
    /// <summary>
    /// Seconds the speed boost lasts, compared with speedtime in Update.
    /// </summary>
    private float sokudokouka = 10f; //スピードアップの効果時間
    [SerializeField]
    	private int muteki = 1; //無敵状態は０
    [SerializeField]
    	private int bougyoage = 1;


    private int value;

    /// <summary>
    /// Counts from scene start, so even with no pickup speed is forced back to 1 after 10 seconds.
    /// </summary>
    private float speedtime;//スピードアップしてからの経過時間

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        speedtime += Time.deltaTime;

        if (sokudokouka < speedtime)//10秒経過したら元のスピードに戻る
        {
            speed = 1;
        }
        if (Input.GetKey(KeyCode.UpArrow))
        {
            // Movement is per frame, not per second: with idouryou 0.1 and speed 5 the object
            // moves 0.5 units each frame the key is held.
            this.transform.position += new Vector3(0, 0, idouryou * speed);
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            this.transform.position += new Vector3(0, 0, -1f * idouryou * speed);
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            this.transform.position += new Vector3(idouryou * speed, 0, 0);
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            this.transform.position += new Vector3(-1f*idouryou * speed, 0, 0);
        }

    }

    private void OnCollisionEnter(Collision collision) //何かにぶつかったとき
    {
    }
    //ダメージ処理
    public void Damage(int itemNo)
    {
        // itemNo also indexes the database list for the log line, so the list needs at least
        // itemNo+1 entries.
        value = itemNo;

        Debug.Log(itemDataBase.GetItemLists()[value].GetItemName() + ": " + itemDataBase.GetItemLists()[value].GetInformation());

        switch (value)
        {
            case 0:
                // Each recovery adds kaihuku with no upper limit on hp.
                hp = hp + kaihuku;
                break;
            case 1://ゲットリストインダックスで何番目のアイテムを指し示すか
                   
                    speed = 5;          //スピード５
                    // Resetting the timer restarts the full boost period even if one is already
                    // running.
                    speedtime = 0f;     //timeを初期化

                break;
            case 2:
                muteki = 0;            //無敵状態は０

                break;
            case 3:

                bougyo = 1000;   //普通の状態は100

                break;

            default:
                break;
        }

    }
}
