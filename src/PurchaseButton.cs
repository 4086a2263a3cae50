/*
 * Starts an in-app purchase of itemID through UnibillProxy when invoked.
 */
using UnityEngine;

public class PurchaseButton : MonoBehaviour 
{
    public string itemID;

    public void Purchase()
    {
        UnibillProxy.Instance.PurchaseItem(itemID);
    }
}
