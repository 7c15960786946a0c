/*
 * Item asset created from the editor menu: holds an ID, a kind, an effect type, a name and a
 * description, and exposes only the name and description.
 */
using UnityEngine;

[System.Serializable,CreateAssetMenu(fileName = "Item",menuName = "CreateItem")]//これで右クリックでアイテムを作れるようになる。多分

public class Item : ScriptableObject //MonoBehaviour解除
{
    [SerializeField]
    	private int itemID; //アイテムのID
    public enum KindOfItem //アイテムの種類
    {
        Weapon,
        UseItem
    }
    public enum ItemType
    {
        HPrecovery,
        SpeedUp,
        Invincibility,
        DefenseUP
    }
    [SerializeField]	//アイテムの実際の効果を与えるための変数
    	private ItemType itemType;
    [SerializeField]	//アイテムの名前
    	private string itemName;
    [SerializeField]	//アイテムの情報
        private string information;


	/// <summary>
	/// ItemManager matches items by this name.
	/// </summary>
	public string GetItemName() //アイテムの名前を取得する読み取り専用
    {
        return itemName;
    }
    public string GetInformation() //アイテムの効果を取得する読み取り専用
    {
        return information;
    }
}
