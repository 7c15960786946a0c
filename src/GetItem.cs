/*
 * Acts as a pickup: when an object with a Player_controller collides with it, a random item index
 * from 0 to 3 goes to Damage and this pickup is destroyed.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class GetItem : MonoBehaviour
{
    [SerializeField]    //ItemDataBaseをとるルール
        private ItemDataBase itemDataBase;

    private Dictionary<Item, int> numOfItem = new Dictionary<Item, int>();

    // Start is called before the first frame update
    void Start()
    {
        
    }
    private int itemNo;

    private void OnCollisionEnter(Collision collision)   //ぶつかったとき→Player_controllerをとる．
    {
        if (collision.gameObject.GetComponent<Player_controller>())
        {
            // The int overload excludes the upper bound, so 4 yields 0 to 3, matching the handled
            // cases in Damage.
            itemNo = UnityEngine.Random.Range(0, 4);
            collision.gameObject.GetComponent<Player_controller>().Damage(itemNo);
            
            Destroy(this.gameObject);//自分自身を破壊する
        }
        
    }
}
