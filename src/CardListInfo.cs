/*
 * Declares CardListInfo, a value type bundling a card's id, obtained flag, rarity, name and rank.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

public struct CardListInfo
{
    public int card_id;
    public bool is_obtained;
    public int rarity;
    public string card_name;
    public int card_rank;
};
