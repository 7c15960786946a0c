/*
 * At start, maps each item in the database to its list index and logs its name and description;
 * GetItem finds the first item with a given name.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemManager : MonoBehaviour
{
    [SerializeField]
    	//ItemDataBaseを取る
    	private ItemDataBase itemDataBase;
    private Dictionary<Item, int> numOfItem = new Dictionary<Item, int>();

    // Start is called before the first frame update//ItemDataBaseからそれぞれのアイテムの名前と効果を表示
    void Start()
    {
        for (int i = 0; i < itemDataBase.GetItemLists().Count; i++)//ゲッターアイテムリストのカウント
        {

            // Add throws if the same Item asset appears twice in the list.
            numOfItem.Add(itemDataBase.GetItemLists()[i], i);
            Debug.Log(itemDataBase.GetItemLists()[i].GetItemName() + ": " + itemDataBase.GetItemLists()[i].GetInformation());
        }
    }
    public Item GetItem(string searchName)//入力された名前でアイテムを探す
    {
        // Returns null when no item has that name.
        return itemDataBase.GetItemLists().Find((Item item) => item.GetItemName() == searchName);
    }
}
