/*
 * Spins the object about its Y axis by 0.1 degrees every frame.
 */
using UnityEngine;

public class ModelRote : MonoBehaviour

{
    Quaternion Rote;
    float Speed;
    void Start()
    {
        Speed = 0.1f;
    }
    void Update()
    {
        this.transform.Rotate(0, Speed, 0);
    }
}
