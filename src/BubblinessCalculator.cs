/*
 * Scores a row of card slots for a client's order. CalculateBubbliness raises each card's own
 * Score in place through side, bottom and order rules, sums the non-null cards, then resets every
 * card to its base score, so repeated calls never build on each other. Empty slots arrive as null
 * entries and are skipped, and list order decides which cards are left and right neighbours. Start
 * also fills a nested lookup of signed values for each pair of the four colored types.
 */
using System.Collections.Generic;
using UnityEngine;

public class BubblinessCalculator : MonoBehaviour
{
    private Dictionary<CardType, Dictionary<CardType, int>> interactions;

    /// <summary>
    /// Rows and columns cover only Blue, Yellow, Green and Black; None has no entry, so indexing
    /// with it would throw KeyNotFoundException.
    /// </summary>
    void Start()
    {
        Dictionary<CardType, int> blueInteractions = new Dictionary<CardType, int>();
        blueInteractions.Add(CardType.Blue, -1);
        blueInteractions.Add(CardType.Yellow, 1);
        blueInteractions.Add(CardType.Green, 0);
        blueInteractions.Add(CardType.Black, -1);

        Dictionary<CardType, int> yellowInteractions = new Dictionary<CardType, int>();
        yellowInteractions.Add(CardType.Blue, 1);
        yellowInteractions.Add(CardType.Yellow, -1);
        yellowInteractions.Add(CardType.Green, 1);
        yellowInteractions.Add(CardType.Black, -1);

        Dictionary<CardType, int> greenInteractions = new Dictionary<CardType, int>();
        greenInteractions.Add(CardType.Blue, 0);
        greenInteractions.Add(CardType.Yellow, 1);
        greenInteractions.Add(CardType.Green, -1);
        greenInteractions.Add(CardType.Black, -1);

        Dictionary<CardType, int> blackInteractions = new Dictionary<CardType, int>();
        blackInteractions.Add(CardType.Blue, -2);
        blackInteractions.Add(CardType.Yellow, -2);
        blackInteractions.Add(CardType.Green, -2);
        blackInteractions.Add(CardType.Black, 3);

        interactions = new Dictionary<CardType, Dictionary<CardType, int>>();
        interactions.Add(CardType.Blue, blueInteractions);
        interactions.Add(CardType.Yellow, yellowInteractions);
        interactions.Add(CardType.Green, greenInteractions);
        interactions.Add(CardType.Black, blackInteractions);
    }

    /// <summary>
    /// The order of steps matters: all three rules bump scores before the total is taken, and the
    /// reset comes last. Example with no bottom icons: a Blue card with a right-side Yellow target
    /// sits next to a Yellow card, and the client orders Blue. Blue goes 1 → 2 (side) → 3 (order),
    /// Yellow stays 1, the result is 4, and both cards then return to 1.
    /// </summary>
    public int CalculateBubbliness(List<Card> cards, Client currentClient)
    {
        CalculateSideInteractions(cards);
        CalculateBottomInteractions(cards);
        CalculateOrderScore(cards, currentClient);
        int bubbliness = CalculateTotalScore(cards);
        ClearAllCardsExtraScore(cards);
        return bubbliness;
    }

    /// <summary>
    /// A card gains at most one increment here, and only from the single neighbour on its marked
    /// side; the first card has no left neighbour and the last has no right one.
    /// </summary>
    private void CalculateSideInteractions(List<Card> cards)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i] == null)
                continue;
            if(!cards[i].HasSpecialInteraction)
                continue;

            if(cards[i].SpecialInteractionSide == CardSide.Right)
            {
                if (i + 1 >= cards.Count)
                    continue;
                if (cards[i + 1] == null)
                    continue;
                if (cards[i].SpecialInteraction == cards[i + 1].CardType)
                {
                    cards[i].IncreaseCardScore();
                    Debug.Log(string.Format("Card {0}: {1}, Score: {2}", i, cards[i].CardType, cards[i].Score));
                }
            }
            else
            {
                if (i - 1 < 0)
                    continue;
                if (cards[i - 1].CardType == cards[i].SpecialInteraction)
                {
                    cards[i].IncreaseCardScore();
                    Debug.Log(string.Format("Card {0}: {1}, Score: {2}", i, cards[i].CardType, cards[i].Score));
                }
            }
        }
    }

    /// <summary>
    /// Unlike the side rule, position is ignored here. A card gains one increment for every other
    /// card of its bottom type anywhere in the list, so a bottom-Green card with two Green cards
    /// elsewhere gets two increments. A card never counts itself.
    /// </summary>
    private void CalculateBottomInteractions(List<Card> cards)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i] == null)
                continue;
            if (!cards[i].HasBottomInteraction)
                continue;

            for(int j = 0; j < cards.Count; j++)
            {
                if (i == j)
                    continue;
                if (cards[j] == null)
                    continue;

                if(cards[j].CardType == cards[i].BottomInteraction)
                {
                    cards[i].IncreaseCardScore();
                }
            }
        }    
    }

    /// <summary>
    /// An empty list, or one holding only nulls, yields 0.
    /// </summary>
    private int CalculateTotalScore(List<Card> cards)
    {
        int total = 0;
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i] == null)
                continue;
            total += cards[i].Score;
        }
        return total;
    }

    /// <summary>
    /// If both order types are the same color, a matching card is incremented twice; OrderType2 is
    /// tested only when it is not None.
    /// </summary>
    private void CalculateOrderScore(List<Card> cards, Client client)
    {
        foreach (Card card in cards)
        {
            if(card != null)
            {
                if(card.CardType == client.OrderType1)
                {
                    card.IncreaseCardScore();
                }
                if (client.OrderType2 != CardType.None)
                {
                    if (card.CardType == client.OrderType2)
                    {
                        card.IncreaseCardScore();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Restores base scores (1, or -3 for Black) so that the next call starts fresh.
    /// </summary>
    private void ClearAllCardsExtraScore(List<Card> cards)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i] == null)
                continue;

            cards[i].ClearScore();
        }
    }
}
