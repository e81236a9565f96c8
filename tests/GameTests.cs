using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one shared player loop.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job played through the scenes that example/ registers, one click at a time.
/// </summary>
public class GameTests
{
    private readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Player.Output is static, so each test instance points it at its own writer before
        // anything prints.
        Player.Output = output;
        Scenes.Register();
    }

    /// <summary>
    /// Lines are split on newline and have carriage returns trimmed; the trailing newline leaves a
    /// last empty entry, which several checks skip with Length &gt; 0.
    /// </summary>
    private string[] Lines => output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).ToArray();

    private static void Click(string name)
    {
        Player.Click(name);
        Player.RunUntilIdle();
    }

    private static object Get(object target, string field)
    {
        // Only non-public fields are found.
        return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    private static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    private static Card[] Cards(string deck)
    {
        // Only active cards are returned, in the order they were attached, so Last() is the top
        // card.
        return GameObject.Find(deck).GetComponentsInChildren<Card>();
    }

    private static bool Locked(string deck)
    {
        return (bool)Get(Find<CardDeck>(deck), "locked");
    }

    /// <summary>
    /// Loads the Game scene, then fixes the customer's order and the top card of each deck: that
    /// colour, its base score and no interactions.
    /// </summary>
    private static void StartRound(CardType order, params CardType[] tops)
    {
        Player.Start("Game");
        Client client = Find<Client>("Client");
        Scenes.Set(client, "orderType1", order);
        Scenes.Set(client, "orderType2", CardType.None);
        for (int i = 0; i < tops.Length; i++)
        {
            Card card = Cards("Deck" + (i + 1)).Last();
            Scenes.Set(card, "cardType", tops[i]);
            // Resets the score to the base for the new colour: 1, or -3 for Black.
            Scenes.Set(card, "score", tops[i] == CardType.Black ? -3 : 1);
            Scenes.Set(card, "hasSideInteraction", false);
            Scenes.Set(card, "sideInteraction", CardType.None);
            Scenes.Set(card, "hasBottomInteraction", false);
        }
    }

    private static void PickAll()
    {
        Click("Deck1");
        Click("Deck2");
        Click("Deck3");
    }

    [Fact]
    public void TitleScreenStartsTheGameAndExitQuits()
    {
        Player.Start("Intro");
        Click("Start");
        // Lines[0] is "scene Intro"; building the scene prints nothing, so the next line is the
        // load that Start's click caused.
        Assert.Equal("scene Game", Lines[1]);
        Assert.NotNull(GameObject.Find("GameManager"));

        Player.Start("Intro");
        Click("Exit");
        Assert.True(Player.HasQuit);
        Assert.Contains("quit", Lines);
    }

    [Fact]
    public void GameDealsThreeDecksAndTheCustomerOrders()
    {
        // A fixed seed makes the deal repeatable; the checks below hold for any deal.
        UnityEngine.Random.InitState(1);
        Player.Start("Game");

        CardType[] colours = { CardType.Blue, CardType.Yellow, CardType.Green };
        for (int i = 0; i < 3; i++)
        {
            Card[] cards = Cards("Deck" + (i + 1));
            Assert.Equal(10, cards.Length);
            Assert.All(cards, c => Assert.Contains(c.CardType, new[] { colours[i], CardType.Black }));
            Assert.Contains(string.Format("Deck{0}/Counter: x10", i + 1), Lines);
        }
        Assert.Contains(Lines, l => l.EndsWith("/Left: blue side") || l.EndsWith("/Right: blue side"));
        Assert.DoesNotContain(Lines, l => (l.Contains("/Left: ") || l.Contains("/Right: ")) && l.EndsWith(" bottom"));
        Assert.Contains("Bubbliness: b 0", Lines);
        string[] customer = Lines.Where(l => l.StartsWith("Client: plays") || l.StartsWith("Client/Order:")).ToArray();
        // The exact order is: order hidden, walk in, idle, order shown.
        Assert.Equal(new[] { "Client/Order: hidden", "Client: plays WALK", "Client: plays IDLE", "Client/Order: shown" }, customer);
        Assert.Equal(GameObject.Find("OrderPosition").transform.position.x, GameObject.Find("Client").transform.position.x);
    }

    [Fact]
    public void PickingMovesTheTopCardToTheNextSlotAndTheThirdLocksTheDecks()
    {
        StartRound(CardType.Blue, CardType.Blue, CardType.Yellow, CardType.Green);
        Card top = Cards("Deck1").Last();

        Click("Deck1");

        Assert.Same(top, Find<CardSlot>("Slot1").card);
        Assert.Equal(9, Cards("Deck1").Length);
        Assert.Contains("Deck1/Counter: x9", Lines);
        // Blue's base 1 plus 1 for matching the Blue order gives b 2.
        Assert.Contains("Bubbliness: b 2", Lines);
        Assert.False(Locked("Deck1"));

        Click("Deck2");
        // No frames are run after the third pick, so the full table and locked decks are checked
        // before serving runs.
        Player.Click("Deck3");
        Assert.Same(top, Find<CardSlot>("Slot1").card);
        Assert.NotNull(Find<CardSlot>("Slot3").card);
        Assert.True(Locked("Deck1") && Locked("Deck2") && Locked("Deck3"));
        // Blue, Yellow and Green each give 1, and the Blue order adds 1, for a total of b 4.
        Assert.Contains("Bubbliness: b 4", Lines);

        // A click on a locked deck leaves its top card to be picked later.
        Click("Deck1");
        // The first click's run to idle finishes serving and unlocks the decks, so this click
        // takes Deck1's second card: 10 goes to 9, then to 8.
        Click("Deck1");
        Assert.Contains("Deck1/Counter: x8", Lines);
    }

    [Fact]
    public void AGoodTableIsServedAndANewCustomerComes()
    {
        StartRound(CardType.Green, CardType.Blue, CardType.Yellow, CardType.Green);

        PickAll();

        Assert.Contains("Client: plays HAPPY", Lines);
        Assert.Contains("PuffSmoke: plays", Lines);
        Assert.All(new[] { "Slot1", "Slot2", "Slot3" }, s => Assert.True(Find<CardSlot>(s).IsAvailable));
        Assert.False(Locked("Deck1") || Locked("Deck2") || Locked("Deck3"));
        // There are two walks: the first customer arriving and the next one coming in.
        Assert.Equal(2, Lines.Count(l => l == "Client: plays WALK"));
        Assert.Equal("Client/Order: shown", Lines.Last(l => l.Length > 0));
        Assert.DoesNotContain(Lines, l => l.StartsWith("EndGame"));
    }

    [Fact]
    public void QuickPicksServeOnceAndTheNextCustomerIsAwaited()
    {
        StartRound(CardType.Green, CardType.Blue, CardType.Yellow, CardType.Green);
        Player.Click("Deck1");
        Player.Click("Deck2");
        Player.Click("Deck3");
        // The picks above ran no frames; frames are stepped one at a time until the served table
        // is cleared.
        while (!Find<CardSlot>("Slot1").IsAvailable)
            Player.Frame();

        Player.Click("Deck1");
        // Both clicks come before any frame; Refuse is expected to do nothing while a card is on
        // the table.
        Player.Click("Refuse");
        Player.RunUntilIdle();

        Assert.Equal(1, Lines.Count(l => l == "Client: plays HAPPY"));
        Assert.Equal(2, Lines.Count(l => l == "Client: plays WALK"));
        Assert.DoesNotContain("Client: plays WALKOUT", Lines);
        Assert.True(Find<CardSlot>("Slot1").IsAvailable);
    }

    [Theory]
    [InlineData(CardType.Black, CardType.Blue, "EndGame/Lose: shown")]
    [InlineData(CardType.Black, CardType.Black, "EndGame/LowLevel: shown")]
    public void AFailedOrderEndsTheGame(CardType order, CardType cards, string message)
    {
        // A Black order against blue cards is expected to lose, and all-Black cards to give the
        // low-level ending.
        StartRound(order, cards, cards, cards);

        PickAll();

        Assert.Contains("Client: plays ANGRY", Lines);
        string[] end = Lines.SkipWhile(l => !l.StartsWith("EndGame")).Where(l => l.Length > 0).ToArray();
        Assert.Equal(new[] { message, "EndGame: shown", "Doors: plays CLOSE", "scene Intro" }, end);
    }

    [Fact]
    public void RefusingSendsTheCustomerAwayOnlyWhileTheTableIsEmpty()
    {
        Player.Start("Game");

        Click("Refuse");
        Assert.Contains("Client: plays WALKOUT", Lines);
        // The refused customer walks out, then the next one walks in.
        Assert.Equal(2, Lines.Count(l => l == "Client: plays WALK"));
        Assert.Equal("Client/Order: shown", Lines.Last(l => l.Length > 0));

        Click("Deck1");
        // With a card on the table, Refuse is expected to send no one away.
        Click("Refuse");
        Assert.Equal(1, Lines.Count(l => l == "Client: plays WALKOUT"));
    }

    [Fact]
    public void ServingTheLastCardsOfAllDecksWins()
    {
        StartRound(CardType.Blue, CardType.Blue, CardType.Yellow, CardType.Green);
        foreach (string deck in new[] { "Deck1", "Deck2", "Deck3" })
            Scenes.Set(Find<CardDeck>(deck), "usedCards", 9);

        PickAll();

        Assert.Contains("Client: plays HAPPY", Lines);
        string[] end = Lines.SkipWhile(l => !l.StartsWith("EndGame")).Where(l => l.Length > 0).ToArray();
        Assert.Equal(new[] { "EndGame/Win: shown", "EndGame: shown", "Doors: plays CLOSE", "scene Intro" }, end);
    }
}
