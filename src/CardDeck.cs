/*
 * A stack of randomly colored cards for one color. Setup spawns maxCards cards as its children and
 * subscribes to each of them. SelectCard forwards a picked card to the deck's own onCardSelected
 * and counts it down. Lock and Unlock turn forwarding off and on for all of the deck's cards at
 * once.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using TMPro;

public class CardDeck : MonoBehaviour
{
    #region Variables
    [SerializeField] private GameObject cardPrefab;
    [SerializeField] private Image cardBg;
    [SerializeField] private TextMeshProUGUI counterTex;

    [SerializeField] private Sprite triangleBg;
    [SerializeField] private Sprite squareBg;
    [SerializeField] private Sprite circleBg;

    /// <summary>
    /// Counter and the on-screen text show maxCards minus the cards taken: with 10 the text reads
    /// x10, and after three picks it reads x7.
    /// </summary>
    [SerializeField] private int maxCards = 10;

    public Action<Card> onCardSelected;

    private CardType deckType;
    private int usedCards = 0;
    private bool locked = false;
    #endregion

    #region Properties
    public int Counter => maxCards - usedCards;
    #endregion

    #region Public Methods
    public void Setup(CardType cardType)
    {
        deckType = cardType;

        UpdateCounterText();

        // Each card independently has a 10% chance to be Black instead of the deck's color.
        for(int i = 0; i < maxCards; i++)
        {
            GameObject go = Instantiate(cardPrefab, transform.position, Quaternion.identity);
            Assert.IsNotNull(go.GetComponent<Card>());
            Card c = go.GetComponent<Card>();
            c.transform.SetParent(this.transform);
            c.transform.localScale = Vector3.one;

            if (RandomBlackCardChance())
                c.Setup(CardType.Black);
            else
                c.Setup(deckType);
            
            c.onCardSelected += SelectCard;
        }
    }

    public void Lock()
    {
        locked = true;
    }

    public void Unlock()
    {
        locked = false;
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// A locked click is ignored and the card stays to be picked later.
    /// </summary>
    private void SelectCard(Card c)
    {
        if (locked)
            return;

        // Unsubscribing first leaves the card's delegate null, which the card's click listener
        // checks before dropping itself.
        c.onCardSelected -= SelectCard;
        onCardSelected?.Invoke(c);
        usedCards++;
        UpdateCounterText();
    }
    private void UpdateCounterText()
    {
        counterTex.text = string.Format("x{0}", Counter);
    }

    private bool RandomBlackCardChance()
    {
        // Range(1, 101) yields 1..100, and 10 of those outcomes pass.
        int chance = UnityEngine.Random.Range(1, 101);

        return chance <= 10;
    }
    #endregion
}
