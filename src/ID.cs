/*
 * Component holding one public integer, _ID, on a game object.
 */
using UnityEngine;

public class ID : MonoBehaviour 
{
    public int _ID;
}
