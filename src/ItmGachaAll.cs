using UnityEngine;

public class ItmGachaAll : MonoBehaviour
{
    public Card card;
    // Use this for initialization 
	void Start () 
    {
    }

    /// <summary>
    /// Only stores the card; nothing is displayed here.
    /// </summary>
    public void CardSet(Card c)
    {
        card = c;
    }
}
