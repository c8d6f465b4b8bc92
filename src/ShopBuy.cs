/*
 * Button hook that buys the offer at index id through Shop.TryBuy.
 */
using UnityEngine;

public class ShopBuy : MonoBehaviour {
    public Shop Shop;
    public int id;
    public void TryBuy()
    {
        Shop.TryBuy(id);
    }
}
