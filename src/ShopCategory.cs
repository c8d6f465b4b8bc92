/*
 * Button hook that switches the shop list to its Category.
 */
using UnityEngine;

public class ShopCategory : MonoBehaviour
{
    public Shop Shop;
    public Category Category;

    public void Set()
    {
        Shop.SetCategory(Category);
    }
}
