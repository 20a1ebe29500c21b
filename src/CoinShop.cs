/*
 * Serializable holder for the coin shop's UI references: the coin text, its purchase buttons and
 * the window.
 */
using System;
using UnityEngine.UI;

[Serializable]
public class CoinShop
{
    public Text coins;
    public Button rvFreeCoins;
    public Button noAds;
    public Button smallCoins;
    public Button bigCoins;
    public Button piggyBank;
    public CoinShopUI window;
}
