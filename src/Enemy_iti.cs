/*
 * Mirrors another player's model from state pushed in through iti_IN. Each frame Update snaps the
 * transform to the last received position and rotation. It fires one Tama projectile from the utu
 * child when the attack flag is 1, and hides the mesh and collider while the defeat flag is 1.
 * Game_System creates one per occupied opponent slot, calls nameIn once, then feeds iti_IN from
 * its UDP receive loop.
 */
using System;
using UnityEngine;


public class Enemy_iti : MonoBehaviour
{
    private BoxCollider bx;
    private MeshRenderer mes;
    private GameObject utu;
    private GameObject tama;
    Vector3 iti;
    Quaternion Rote;
    string PlayerName;
    int Attack, Des;
    void Start()
    {
        utu = gameObject.transform.Find("utu").gameObject;
        tama = Resources.Load("Tama") as GameObject;
        bx = GetComponent<BoxCollider>();
        mes = GetComponent<MeshRenderer>();
        
    }
    void Update()
    {
        // Position and rotation are overwritten every frame from the last received values, so any
        // local movement does not persist.
        transform.position = iti;
        transform.rotation = Rote;
        switch (Attack)
        {
            case 1:
                var tamaatu = Instantiate(tama);
                tamaatu.transform.position = utu.transform.position;
                tamaatu.GetComponent<tama>().Launch(utu.transform.forward * 1000);
                // Clearing the flag makes one received attack fire one shot; the next packet with
                // 1 fires again.
                Attack = 0;
                
                break;
            default:
                break;
        }
        switch (Des)
        {
            case 0:
                mes.enabled = true;
                bx.enabled = true;
                break;
            case 1:
                mes.enabled = false;
                bx.enabled = false;
                break;
        }
        Debug.LogError("相手死んだか  " + Des);
    }
   
    public void iti_IN(Tuple<Vector3,Quaternion,int,int> tp)
    {
        iti = tp.Item1;
        Rote = tp.Item2;
        Attack = tp.Item3;
        Des = tp.Item4;
    }
    public void nameIn(string s)
    {
        PlayerName = s;
    }
}
