/*
 * Stores an integer ID on its GameObject through a setter and a getter.
 */
using UnityEngine;

public class ButtonId : MonoBehaviour
{
    int ID;

    void Awake()
    {

    }

    public void setID(int _ID)
    {
        ID = _ID;
    }

    public int getID()
    {
        return ID;
    }
}
