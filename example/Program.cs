// Does the Unity player's part: registers the Intro and Game scenes, built in code with the
// stand-in for the engine as the scene files would hold them, loads Intro and plays one typed
// click a line, naming the object clicked.
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Each colour names three card sprites and one order sprite, and the field names built from it
    /// (blueBG, blueSideIcon, blueBottomIcon, blueOrderIcon) must match Card's and Client's fields
    /// exactly, or Set throws.
    /// </summary>
    private static readonly string[] Colours = { "blue", "yellow", "green", "black" };

    public static void Main()
    {
        Register();
        Player.Start("Intro");
        string line;
        // HasQuit is checked before reading, so once Exit has quit, no further line is read; the
        // loop also ends when input runs out.
        while (!Player.HasQuit && (line = Console.ReadLine()) != null)
        {
            Player.Click(line.Trim());
            // A click only calls the button's listeners; the scene loads and coroutines they start
            // advance only in frames, so each line is played out before the next is read.
            Player.RunUntilIdle();
        }
    }

    /// <summary>
    /// Public so the tests register the same builders; AddScene replaces by name, so calling it
    /// again is harmless.
    /// </summary>
    public static void Register()
    {
        Player.AddScene("Intro", BuildIntro);
        Player.AddScene("Game", BuildGame);
    }

    private static void BuildIntro()
    {
        Intro intro = Make("Intro").AddComponent<Intro>();
        // The objects are named Start and Exit because typed clicks find their target by object
        // name.
        intro.button = Make("Start").AddComponent<Button>();
        intro.exitButton = Make("Exit").AddComponent<Button>();
    }

    /// <summary>
    /// Decks above and left of the slots, the customer's start right of the order point.
    /// </summary>
    private static void BuildGame()
    {
        GameManager manager = Make("GameManager").AddComponent<GameManager>();
        Set(manager, "bubblinessText", Make("Bubbliness").AddComponent<TextMeshProUGUI>());

        // One card prefab serves all three decks, which clone it.
        GameObject card = BuildCard();
        for (int i = 1; i <= 3; i++)
        {
            // Decks sit at x = -7, -6 and -5 (i - 8), with y = 2.
            CardDeck deck = Make("Deck" + i, null, i - 8, 2).AddComponent<CardDeck>();
            Set(deck, "cardPrefab", card);
            // The counter is parented under its deck, so its display lines read Deck1/Counter and
            // so on.
            Set(deck, "counterTex", Make("Counter", deck.transform).AddComponent<TextMeshProUGUI>());
            // Builds the field names deck1 to deck3 from the loop index.
            Set(manager, "deck" + i, deck);
        }

        var slots = new List<CardSlot>();
        for (int i = 1; i <= 3; i++)
            slots.Add(Make("Slot" + i, null, 2 * i - 4, -2).AddComponent<CardSlot>());
        Set(manager, "slots", slots);

        Set(manager, "bubblinessCalculator", Make("BubblinessCalculator").AddComponent<BubblinessCalculator>());
        Set(manager, "firstClient", BuildClient());
        Set(manager, "orderPosition", Make("OrderPosition", null, 0, 3).transform);
        Set(manager, "clientStartPosition", Make("ClientStartPosition", null, 1, 3).transform);
        Set(manager, "puffSmoke", Make("PuffSmoke", null, 0, -2).AddComponent<ParticleSystem>());

        GameObject endGame = Make("EndGame");
        // The holder comes first, so the three messages print as EndGame/Win and so on; a message
        // shown alone stays hidden in the hierarchy until EndGame is shown too.
        GameObject[] messages = { endGame, Make("Win", endGame.transform), Make("Lose", endGame.transform), Make("LowLevel", endGame.transform) };
        string[] fields = { "endGameMessage", "winGameMessage", "loseGameMessage", "lowLevelGameMessage" };
        for (int i = 0; i < messages.Length; i++)
        {
            Set(manager, fields[i], messages[i]);
            // These deactivations print nothing, because the player mutes output while a scene is
            // being built.
            messages[i].SetActive(false);
        }

        Set(manager, "refuseClientButton", Make("Refuse").AddComponent<Button>());
        Set(manager, "doorsAnimator", Make("Doors").AddComponent<Animator>());
    }

    /// <summary>
    /// The card prefab, kept under an inactive holder as an asset outside the playing scene.
    /// </summary>
    private static GameObject BuildCard()
    {
        GameObject prefabs = Make("Prefabs");
        // The holder is inactive, so the prefab card can't be found by name and gets no Start or
        // Update; clones copy the card's own active flag and are placed elsewhere, so they are
        // active.
        prefabs.SetActive(false);
        GameObject card = Make("Card", prefabs.transform);
        Card c = card.AddComponent<Card>();
        Set(c, "button", card.AddComponent<Button>());
        Set(c, "cardBg", Make("Bg", card.transform).AddComponent<Image>());
        Set(c, "leftInteractionIcon", Make("Left", card.transform).AddComponent<Image>());
        Set(c, "rightInteractionIcon", Make("Right", card.transform).AddComponent<Image>());
        Set(c, "bottomInteractionIcon", Make("Bottom", card.transform).AddComponent<Image>());
        Set(c, "cardValueText", Make("Value", card.transform).AddComponent<TextMeshProUGUI>());
        foreach (string colour in Colours)
        {
            Set(c, colour + "BG", Art(colour + " card"));
            Set(c, colour + "SideIcon", Art(colour + " side"));
            Set(c, colour + "BottomIcon", Art(colour + " bottom"));
        }
        return card;
    }

    private static Client BuildClient()
    {
        // The client is built at the same point as ClientStartPosition, (1, 3).
        GameObject go = Make("Client", null, 1, 3);
        Client client = go.AddComponent<Client>();
        Set(client, "pagodeSprite", Art("pagode"));
        Set(client, "startupSprite", Art("startup"));
        Set(client, "sraBubblesSprite", Art("sra bubbles"));
        foreach (string colour in Colours)
            Set(client, colour + "OrderIcon", Art(colour + " order"));
        Set(client, "clientImage", go.AddComponent<Image>());
        Set(client, "animator", go.AddComponent<Animator>());

        GameObject order = Make("Order", go.transform);
        Set(client, "orderObject", order);
        Set(client, "orderAnimator", order.AddComponent<Animator>());
        Set(client, "firstOrderImage1", Make("Order1", order.transform).AddComponent<Image>());
        Set(client, "firstOrderImage2", Make("Order2", order.transform).AddComponent<Image>());
        return client;
    }

    private static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent);
        // The position is set after parenting, and transforms hold world positions here, so x and
        // y are world coordinates whatever the parent.
        go.transform.position = new Vector2(x, y);
        return go;
    }

    /// <summary>
    /// A blank placeholder named after its role.
    /// </summary>
    private static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    /// <summary>
    /// Sets a serialized field by its name, as a scene file does.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        // Finds only fields declared on the target's own type or public ones; an unknown name
        // gives null and a NullReferenceException, and a value of the wrong type makes SetValue
        // throw.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
