/*
 * A playable card holding its color, its running score and two optional random bonus rules, each
 * shown as an icon. Setup fixes the color and base score (1, or -3 for Black), rolls the side and
 * bottom rules, and routes button clicks to onCardSelected. Scoring code reads the rule properties
 * and calls IncreaseCardScore and ClearScore while it sums a row. CardSide names the neighbour
 * that the side rule looks at, and CardType lists the colors plus None for an absent order.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public enum CardSide
{
    Left,
    Right
}

/// <summary>
/// Values 0–3 are the colors that the random pickers draw from; None is -1 and lies outside that
/// range.
/// </summary>
public enum CardType
{
    Blue,
    Yellow,
    Green,
    Black,
    None = -1
}

public class Card : MonoBehaviour
{
    #region Variables
    [SerializeField] private CardType cardType;
    [SerializeField] private int score;

    [SerializeField] private Sprite blueBG;
    [SerializeField] private Sprite yellowBG;
    [SerializeField] private Sprite greenBG;
    [SerializeField] private Sprite blackBG;

    [SerializeField] private Sprite greenSideIcon;
    [SerializeField] private Sprite blueSideIcon;
    [SerializeField] private Sprite yellowSideIcon;
    [SerializeField] private Sprite blackSideIcon;

    [SerializeField] private Sprite greenBottomIcon;
    [SerializeField] private Sprite blueBottomIcon;
    [SerializeField] private Sprite yellowBottomIcon;
    [SerializeField] private Sprite blackBottomIcon;

    [SerializeField] private Image cardBg;

    [SerializeField] private Image rightInteractionIcon;
    [SerializeField] private Image leftInteractionIcon;

    [SerializeField] private Image bottomInteractionIcon;

    [SerializeField] private TextMeshProUGUI cardValueText;

    [SerializeField] private Button button;

    /// <summary>
    /// Holds the owning deck's handler; the click listener in Setup tests it for null after
    /// invoking it.
    /// </summary>
    public Action<Card> onCardSelected;

    /// <summary>
    /// Side rule: when present, the card scores if its neighbour on sideInteractionSide has the
    /// type sideInteraction.
    /// </summary>
    private bool hasSideInteraction;
    private CardType sideInteraction;
    private int sideInteractionValue;
    private CardSide sideInteractionSide;

    /// <summary>
    /// Bottom rule: when present, the card scores once for each other card of type
    /// bottomInteraction in the row.
    /// </summary>
    private bool hasBottomInteraction;
    private CardType bottomInteraction;
    #endregion

    #region Properties
    public int Score
    {
        get { return score; }
    }

    public CardType CardType => cardType;

    public bool HasSpecialInteraction { get => hasSideInteraction; }
    public CardType SpecialInteraction { get => sideInteraction; }
    public int SpecialInteractionValue { get => sideInteractionValue; }
    public CardSide SpecialInteractionSide { get => sideInteractionSide; }

    public bool HasBottomInteraction { get => hasBottomInteraction;}
    public CardType BottomInteraction { get => bottomInteraction;}
    #endregion

    #region Public Methods
    /// <summary>
    /// Each call adds another click listener, which is why CardDeck.Setup calls it only once per
    /// card. Black cards get white value text and a base score of -3; every other color gets black
    /// text and a base of 1.
    /// </summary>
    public void Setup(CardType cType)
    {
        cardType = cType;

        switch (cardType)
        {
            case CardType.Blue:
                cardBg.sprite = blueBG;
                break;
            case CardType.Yellow:
                cardBg.sprite = yellowBG;
                break;
            case CardType.Green:
                cardBg.sprite = greenBG;
                break;
            case CardType.Black:
                cardBg.sprite = blackBG;
                break;
        }

        score = cardType == CardType.Black ? -3 : 1;
        cardValueText.color = cardType == CardType.Black ? Color.white : Color.black;
        cardValueText.text = score.ToString();

        SetSpecialInteraction();

        // The listener removes itself once the deck has taken the card, so a card can be picked
        // only once.
        button.onClick.AddListener(() =>
        {
            onCardSelected?.Invoke(this);
            if (onCardSelected == null)
                button.onClick.RemoveAllListeners();
        });
    }

    public void IncreaseCardScore()
    {
        // The step size comes from the card's own side-rule target, not from whichever rule
        // matched: a card whose side target is Black gains 2 per call. When no side rule was
        // rolled, sideInteraction keeps its default of Blue, so the step is 1.
        score += sideInteraction == CardType.Black ? 2 : 1;
        cardValueText.text = score.ToString();
    }

    /// <summary>
    /// Resets to the same base value that Setup assigned.
    /// </summary>
    public void ClearScore()
    {
        score = cardType == CardType.Black ? -3 : 1;
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Each rule is rolled independently at 50%, so a card can have neither, one or both rules. At
    /// most one side icon is visible, the one on the chosen side.
    /// </summary>
    private void SetSpecialInteraction()
    {
        hasSideInteraction = RandomInteractionChance();
        if(hasSideInteraction)
        {
            // The side target can be any color, including Black or the card's own color.
            sideInteraction = RandomCardType();
            sideInteractionValue = 2;
            sideInteractionSide = RandomSide();
            if(sideInteractionSide == CardSide.Left)
            {
                leftInteractionIcon.gameObject.SetActive(true);
                switch (sideInteraction)
                {
                    case CardType.Blue:
                        leftInteractionIcon.sprite = blueSideIcon;
                        break;
                    case CardType.Yellow:
                        leftInteractionIcon.sprite = yellowSideIcon;
                        break;
                    case CardType.Green:
                        leftInteractionIcon.sprite = greenSideIcon;
                        break;
                    case CardType.Black:
                        leftInteractionIcon.sprite = blackSideIcon;
                        break;                        
                }
                rightInteractionIcon.gameObject.SetActive(false);
            }
            else
            {
                rightInteractionIcon.gameObject.SetActive(true);
                switch (sideInteraction)
                {
                    case CardType.Blue:
                        rightInteractionIcon.sprite = blueSideIcon;
                        break;
                    case CardType.Yellow:
                        rightInteractionIcon.sprite = yellowSideIcon;
                        break;
                    case CardType.Green:
                        rightInteractionIcon.sprite = greenSideIcon;
                        break;
                    case CardType.Black:
                        rightInteractionIcon.sprite = blackSideIcon;
                        break;
                }
                leftInteractionIcon.gameObject.SetActive(false);
            }
        }
        else
        {
            leftInteractionIcon.gameObject.SetActive(false);
            rightInteractionIcon.gameObject.SetActive(false);
        }

        hasBottomInteraction = RandomInteractionChance();
        if (hasBottomInteraction)
        {
            bottomInteractionIcon.gameObject.SetActive(true);
            bottomInteraction = RandomCardType();
            switch (bottomInteraction)
            {
                case CardType.Blue:
                    bottomInteractionIcon.sprite = blueBottomIcon;
                    break;
                case CardType.Yellow:
                    bottomInteractionIcon.sprite = yellowBottomIcon;
                    break;
                case CardType.Green:
                    bottomInteractionIcon.sprite = greenBottomIcon;
                    break;
                case CardType.Black:
                    bottomInteractionIcon.sprite = blackBottomIcon;
                    break;
            }
        }
        else
        {
            bottomInteractionIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Range(1, 101) yields 1..100, and 50 of those 100 outcomes pass, giving an even chance.
    /// </summary>
    private bool RandomInteractionChance()
    {
        int chance = UnityEngine.Random.Range(1, 101);

        return chance <= 50;
    }

    private CardType RandomCardType()
    {
        // GetNames counts five names including None. The integer Range excludes its upper bound,
        // so Range(0, 4) yields 0..3 and never None (-1).
        return (CardType)UnityEngine.Random.Range(0, Enum.GetNames(typeof(CardType)).Length - 1);
    }

    private CardSide RandomSide()
    {
        // Range(0, 2) picks Left or Right with equal chance.
        return (CardSide)UnityEngine.Random.Range(0, Enum.GetNames(typeof(CardSide)).Length);
    }
    #endregion
}
