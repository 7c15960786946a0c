/*
 * Asset holding the item list; the getter returns the list itself, so callers index it directly.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ItemDataBase",menuName = "CreateItemDataBase")] //新たにスクリプタブルオブジェクトを作る

public class ItemDataBase : ScriptableObject //いろんなアイテムのデータを集めるやつ
{
    [SerializeField]
    	private List<Item> itemLists = new List<Item>(); //Itemクラスのリストlist
    public List<Item> GetItemLists()//アイテムのリストlistを読み取り専用
    {
        return itemLists;
    }
}
