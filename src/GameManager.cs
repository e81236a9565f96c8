/*
 * Runs the game round by round. Start builds three decks of Blue, Yellow and Green, computes the
 * empty-table score and sends the first client in. Each picked card goes to the first free slot
 * and glides there, and bubbliness is recomputed at once. When the last moving card lands,
 * CheckCompletion judges a full table, sends the client away and clears the cards.
 * OnClientMovedOut then either brings the same client object back with new orders or ends the game
 * and returns to the Intro scene.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    #region Variables
    [SerializeField] private TextMeshProUGUI bubblinessText;

    [SerializeField] private CardDeck deck1;
    [SerializeField] private CardDeck deck2;
    [SerializeField] private CardDeck deck3;

    [SerializeField] private List<CardSlot> slots;

    [SerializeField] private BubblinessCalculator bubblinessCalculator;

    [SerializeField] private Client firstClient;
    [SerializeField] private Transform orderPosition;
    [SerializeField] private Transform clientStartPosition;

    [SerializeField] private ParticleSystem puffSmoke;

    /// <summary>
    /// cardMoveSpeed is in world units per second; cardsMoving counts the card-movement coroutines
    /// still in flight.
    /// </summary>
    private float cardMoveSpeed = 50;
    private int cardsMoving;

    [SerializeField] private GameObject endGameMessage;
    [SerializeField] private GameObject winGameMessage;
    [SerializeField] private GameObject loseGameMessage;
    [SerializeField] private GameObject lowLevelGameMessage;

    [SerializeField] private Button refuseClientButton;

    [SerializeField] private Animator doorsAnimator;

    /// <summary>
    /// True when the latest client left satisfied or was refused; false ends the game once that
    /// client finishes leaving.
    /// </summary>
    private bool lastResult;

    /// <summary>
    /// wonGame is set once all decks are empty after a successful order. bubbliness holds the
    /// latest table score, which is shown on screen and read by CheckCompletion and EndGame.
    /// </summary>
    private bool wonGame;
    private int bubbliness;

    #endregion

    #region Unity Functions
    void Start()
    {
        puffSmoke.gameObject.SetActive(false);

        deck1.Setup(CardType.Blue);
        deck2.Setup(CardType.Yellow);
        deck3.Setup(CardType.Green);

        deck1.onCardSelected += OnCardSelected;
        deck2.onCardSelected += OnCardSelected;
        deck3.onCardSelected += OnCardSelected;

        // Every slot is empty at this point, so the score starts at 0.
        CalculateBubbleLevel();

        firstClient.Setup(orderPosition, clientStartPosition);
        firstClient.OnMovedOut += OnClientMovedOut;

        refuseClientButton.onClick.AddListener(OnRefusedClient);
        firstClient.StartOrder();
    }
    #endregion

    #region Events
    /// <summary>
    /// Refusing sets a non-losing result, so the next client comes in afterwards; the decks stay
    /// locked until that happens.
    /// </summary>
    private void OnRefusedClient()
    {
        lastResult = true;
        LockAllDecks();
        refuseClientButton.interactable = false;
        firstClient.RefuseClient();        
    }

    /// <summary>
    /// lastResult is read only after the client has fully left.
    /// </summary>
    private void OnClientMovedOut()
    {
        if(lastResult)
        {
            if(!wonGame)
            {
                firstClient.Setup(orderPosition, clientStartPosition);
                firstClient.StartOrder();
                UnlockAllDecks();
                refuseClientButton.interactable = true;
            }
            else
            {
                StartCoroutine(EndGame(true));
            }
        }
        else
        {
            StartCoroutine(EndGame(false));
        }
    }
    /// <summary>
    /// The slot is allocated right away, before the card arrives, so quick successive picks go to
    /// later slots. cardsPlaced counts the slots examined, up to and including the one used: with
    /// three slots and the first two taken, it reaches 3 and the decks lock.
    /// </summary>
    private void OnCardSelected(Card card)
    {
        refuseClientButton.interactable = false;
        int cardsPlaced = 0;
        foreach (CardSlot slot in slots)
        {
            cardsPlaced++;
            if(slot.IsAvailable)
            {
                cardsMoving++;
                StartCoroutine(MoveCardToSlot(card, slot.Position));
                slot.AllocateCard(card);
                break;
            }
        }

        if(cardsPlaced == slots.Count)
        {
            LockAllDecks();
        }


        // Runs after allocation, so the new card is included in the score.
        CalculateBubbleLevel();
    }

    #endregion

    #region Private Methods
    private void LockAllDecks()
    {
        deck1.Lock();
        deck2.Lock();
        deck3.Lock();
    }

    private void UnlockAllDecks()
    {
        deck1.Unlock();
        deck2.Unlock();
        deck3.Unlock();
    }

    /// <summary>
    /// Empty slots add null entries, which the calculator skips. Keeping them preserves slot
    /// positions, so only cards in adjacent slots count as neighbours.
    /// </summary>
    private void CalculateBubbleLevel()
    {
        List<Card> cards = new List<Card>();
        foreach (var slot in slots)
        {
            cards.Add(slot.card);
        }

        bubbliness = bubblinessCalculator.CalculateBubbliness(cards, firstClient);
        bubblinessText.text = string.Format("b {0}", bubbliness);
    }

    /// <summary>
    /// Moves down, then right, snapping at each stage; assumes the deck is above and left of the
    /// slot. Completion is checked only once the last moving card lands.
    /// </summary>
    private IEnumerator MoveCardToSlot(Card card, Vector2 position)
    {
        while (card.transform.position.y > position.y)
        {
            Vector2 pos = card.transform.position;
            pos.y -= cardMoveSpeed * Time.deltaTime;
            card.transform.position = pos;
            yield return null;
        }

        card.transform.position = new Vector3(card.transform.position.x, position.y);

        while (card.transform.position.x < position.x)
        {
            Vector2 pos = card.transform.position;
            pos.x += cardMoveSpeed * Time.deltaTime;
            card.transform.position = pos;
            yield return null;
        }

        card.transform.position = new Vector3(position.x, card.transform.position.y);

        cardsMoving--;
        if(cardsMoving == 0)
        {
            CheckCompletion();
        }
    }

    /// <summary>
    /// Needs at least three slots, with cards in slots 0 and 2. The first card slides right onto
    /// the middle slot, then the second slides left onto it, one after the other. The smoke puff
    /// plays next, and then every slot is cleared, which destroys all of their cards.
    /// </summary>
    private IEnumerator ClearTable()
    {
        Card card1 = slots[0].card;
        Card card2 = slots[2].card;

        Vector2 position = slots[1].Position;

        while (card1.transform.position.x < position.x)
        {
            Vector2 pos = card1.transform.position;
            pos.x += cardMoveSpeed * Time.deltaTime;
            card1.transform.position = pos;
            yield return null;
        }
        card1.transform.position = position;

        while (card2.transform.position.x > position.x)
        {
            Vector2 pos = card2.transform.position;
            pos.x -= cardMoveSpeed * Time.deltaTime;
            card2.transform.position = pos;
            yield return null;
        }
        card2.transform.position = position;

        puffSmoke.gameObject.SetActive(true);
        puffSmoke.Play();

        DebugClear();
    }

    public void DebugClear()
    {
        foreach (CardSlot slot in slots)
        {            
            slot.Clear();
        }
    }

    /// <summary>
    /// A table counts as correct when any card matches OrderType1; OrderType2 is not checked here.
    /// Example: slots holding Blue, Black and Yellow for a Yellow order with a score of 2 give a
    /// success, while the same cards with a score of 0 fail.
    /// </summary>
    private void CheckCompletion()
    {
        bool cardsFilled = false;
        bool cardCorrect = false;
        foreach (CardSlot slot in slots)
        {
            if(slot.card == null)
            {
                cardsFilled = false;
                break;
            }
            cardsFilled = true;
            if(slot.card.CardType == firstClient.OrderType1)
            {
                cardCorrect = true;
            }
        }

        if(cardsFilled)
        {
            lastResult = cardCorrect && bubbliness > 0;
            StartCoroutine(SendClientAway(lastResult));
        }

        // If the table was not full, lastResult still holds its value from before this call.
        if(deck1.Counter == 0 && deck2.Counter == 0 && deck3.Counter == 0 && lastResult)
        {
            wonGame = true;
        }
    }

    /// <summary>
    /// The client leaves and the table clears at the same time, since ClearTable starts without
    /// waiting for the coroutine that FinishOrder begins.
    /// </summary>
    private IEnumerator SendClientAway(bool success)
    {
        yield return new WaitForSeconds(.5f);
        firstClient.FinishOrder(success);
        StartCoroutine(ClearTable());
    }

    /// <summary>
    /// A failed round shows the low-level message when bubbliness is 0 or below, and the plain lose
    /// message otherwise. In every case the doors close after 2 s and the Intro scene loads 2 s
    /// later.
    /// </summary>
    private IEnumerator EndGame(bool success)
    {
        if(!success)
        {
            if(bubbliness <= 0)
            {
                loseGameMessage.SetActive(false);
                lowLevelGameMessage.SetActive(true);
            }
            else
            {
                loseGameMessage.SetActive(true);
                lowLevelGameMessage.SetActive(false);
            }
            winGameMessage.SetActive(false);
            endGameMessage.SetActive(true);
            yield return null;
        }
        else
        {
            loseGameMessage.SetActive(false);
            winGameMessage.SetActive(true);
            endGameMessage.SetActive(true);
            yield return null;
        }

        yield return new WaitForSeconds(2f);

        doorsAnimator.Play("CLOSE");

        yield return new WaitForSeconds(2f);

        SceneManager.LoadScene("Intro");
    }
    #endregion
}
