/*
 * Shop option sets: item category (All means no filter), key variants, payment kind and button
 * kind.
 */
using UnityEngine;

public enum Category
{
    Melee,
    Consumables,
    Cloth,
    Weapon,
    Other,
    All
}
public enum StoreType
{
    Free,
    GooglePlay,
    None
}

public enum GameType
{
    Free,
    Vip,
    None
}
public enum BuyItemType
{
    Money,
    Coins,
    Video
}

public enum ShopBuyKeyType
{
    Buy,
    Take
}
