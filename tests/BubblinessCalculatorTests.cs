/*
 * Checks BubblinessCalculator.CalculateBubbliness on hand-built rows of cards. Each card is a bare
 * GameObject whose private fields are set by name through Scenes.Set, and a Client that is never
 * started carries the two order colours. The expected totals encode the scoring rules: plain cards
 * add their base score, side interactions add one for a matching neighbour on the named side,
 * bottom interactions add one for each other matching card, and order colours add one each.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// The scoring rules: every card starts at 1, Black at -3.
/// </summary>
public class BubblinessCalculatorTests
{
    private static Card Make(CardType type, CardType side = CardType.None, CardSide sideOf = CardSide.Right, CardType bottom = CardType.None)
    {
        var go = new GameObject(type.ToString());
        Card card = go.AddComponent<Card>();
        Scenes.Set(card, "cardValueText", go.AddComponent<TextMeshProUGUI>());
        // cardType is set before ClearScore, since the starting score depends on the colour.
        Scenes.Set(card, "cardType", type);
        card.ClearScore();
        Scenes.Set(card, "hasSideInteraction", side != CardType.None);
        Scenes.Set(card, "sideInteraction", side);
        Scenes.Set(card, "sideInteractionSide", sideOf);
        Scenes.Set(card, "hasBottomInteraction", bottom != CardType.None);
        Scenes.Set(card, "bottomInteraction", bottom);
        return card;
    }

    private static int Score(CardType order1, CardType order2, params Card[] cards)
    {
        // Only the order fields are set; no scene is loaded and the client's Start never runs.
        Client client = new GameObject("Client").AddComponent<Client>();
        Scenes.Set(client, "orderType1", order1);
        Scenes.Set(client, "orderType2", order2);
        return new GameObject("Calculator").AddComponent<BubblinessCalculator>().CalculateBubbliness(new List<Card>(cards), client);
    }

    private static int Score(params Card[] cards)
    {
        return Score(CardType.None, CardType.None, cards);
    }

    [Fact]
    public void SideInteractionCountsOnceForTheNeighbourOnItsSide()
    {
        // Base 1 + 1 + 1 = 3. Blue finds Yellow to its right and Green finds Yellow to its left,
        // so each adds 1, giving 5.
        Assert.Equal(5, Score(Make(CardType.Blue, CardType.Yellow, CardSide.Right), Make(CardType.Yellow), Make(CardType.Green, CardType.Yellow, CardSide.Left)));
        // Both interactions point away from the Yellow card, so only the base 3 is counted.
        Assert.Equal(3, Score(Make(CardType.Blue, CardType.Yellow, CardSide.Left), Make(CardType.Yellow), Make(CardType.Green, CardType.Yellow, CardSide.Right)));
        Assert.Equal(3, Score(Make(CardType.Blue, CardType.Green, CardSide.Right), Make(CardType.Yellow), Make(CardType.Green)));
        // A null card adds nothing and is not skipped over: Blue's right neighbour is the empty
        // place, so the total is 1 + 1 = 2.
        Assert.Equal(2, Score(Make(CardType.Blue, CardType.Yellow, CardSide.Right), null, Make(CardType.Yellow)));
    }

    [Fact]
    public void BlackSideInteractionStepsByTwo()
    {
        // Blue 1 plus Black -3 gives -2; the Black neighbour then adds 2, giving 0.
        Assert.Equal(0, Score(Make(CardType.Blue, CardType.Black, CardSide.Right), Make(CardType.Black)));
    }

    [Fact]
    public void BottomInteractionCountsEachOtherMatchingCard()
    {
        // Two other Yellow cards give 3 + 2 = 5.
        Assert.Equal(5, Score(Make(CardType.Blue, bottom: CardType.Yellow), Make(CardType.Yellow), Make(CardType.Yellow)));
        // The card doesn't count itself: a Yellow card asking for Yellow with no other Yellow
        // stays at 3.
        Assert.Equal(3, Score(Make(CardType.Yellow, bottom: CardType.Yellow), Make(CardType.Blue), Make(CardType.Green)));
        Assert.Equal(3, Score(Make(CardType.Blue, bottom: CardType.Yellow), null, Make(CardType.Yellow)));
    }

    [Fact]
    public void OrderColoursGainAndNoneMatchesNothing()
    {
        // The Blue and Yellow orders match one card each: 3 + 2 = 5.
        Assert.Equal(5, Score(CardType.Blue, CardType.Yellow, Make(CardType.Blue), Make(CardType.Yellow), Make(CardType.Green)));
        // Green adds 1 to the base 3, and the None order adds nothing.
        Assert.Equal(4, Score(CardType.Green, CardType.None, Make(CardType.Blue), Make(CardType.Yellow), Make(CardType.Green)));
    }

    [Fact]
    public void ScoresResetBetweenCalculations()
    {
        Card[] cards = { Make(CardType.Blue, CardType.Yellow, CardSide.Right, CardType.Yellow), Make(CardType.Yellow), Make(CardType.Green) };

        // The same cards are scored twice; equal totals show that scores aren't carried over from
        // one call to the next.
        Assert.Equal(Score(CardType.Blue, CardType.None, cards), Score(CardType.Blue, CardType.None, cards));
    }
}
