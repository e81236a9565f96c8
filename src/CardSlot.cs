/*
 * One table position that owns at most one card, reparenting the card when it is allocated and
 * destroying it on Clear.
 */
using UnityEngine;

public class CardSlot : MonoBehaviour
{
    #region Variables
    private Card allocatedCard;
    #endregion  

    #region Properties
    public Vector2 Position => transform.position;

    /// <summary>
    /// Becomes false as soon as AllocateCard runs, even while the card is still moving toward the
    /// slot.
    /// </summary>
    public bool IsAvailable => allocatedCard == null;

    public Card card => allocatedCard;
    #endregion

    #region Public Methods
    public void AllocateCard(Card card)
    {
        allocatedCard = card;
        allocatedCard.transform.SetParent(transform);
    }

    public void Clear()
    {
        if (allocatedCard == null)
            return;

        Destroy(allocatedCard.gameObject);
        allocatedCard = null;
    }

    public int GetScore()
    {
        if(allocatedCard != null)
        {
            return allocatedCard.Score;
        }
        return 0;
    }

    /// <summary>
    /// Needs an allocated card; unlike GetScore, it has no fallback for an empty slot.
    /// </summary>
    public CardType GetCardType()
    {
        return allocatedCard.CardType;
    }
    #endregion
}
