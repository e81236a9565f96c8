/*
 * A customer who walks in, shows one or two requested card colors and walks out again. Setup must
 * run before StartOrder, because it stores the two positions that the movement coroutines read; it
 * also puts the client at the start point, rolls the orders and picks a random look. StartOrder
 * walks left to the order point. FinishOrder and RefuseClient play the order-out animation and
 * walk back right, and both end by raising OnMovedOut. Calling Setup again reuses the same object
 * for the next customer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum ClientType
{
    Pagodinho,
    Startup,
    SraBubbles
}
public class Client : MonoBehaviour
{
    #region Variables
    [SerializeField] private Sprite pagodeSprite;
    [SerializeField] private Sprite startupSprite;
    [SerializeField] private Sprite sraBubblesSprite;

    [SerializeField] private Sprite greenOrderIcon;
    [SerializeField] private Sprite blueOrderIcon;
    [SerializeField] private Sprite yellowOrderIcon;
    [SerializeField] private Sprite blackOrderIcon;

    [SerializeField] private Image clientImage;
    [SerializeField] private Image firstOrderImage1;
    [SerializeField] private Image firstOrderImage2;

    [SerializeField] private GameObject orderObject;

    [SerializeField] private Animator animator;
    [SerializeField] private Animator orderAnimator;

    /// <summary>
    /// orderType1 is always a color. orderType2 is None unless the 40% roll passes, and when it
    /// does it may repeat orderType1.
    /// </summary>
    private CardType orderType1;
    private CardType orderType2;

    private Transform startPosition;
    private Transform orderPosition;

    #endregion

    #region Properties
    public CardType OrderType1 => orderType1;

    public CardType OrderType2 => orderType2;
    #endregion

    #region Events
    /// <summary>
    /// Raised after either leaving coroutine has reached the start point and waited another half
    /// second.
    /// </summary>
    public Action OnMovedOut;
    #endregion

    #region Public Methods
    public void Setup(Transform orderPos, Transform startPos)
    {
        orderPosition = orderPos;
        startPosition = startPos;
        orderObject.SetActive(false);
        transform.position = startPos.position;

        orderType1 = RandomCardType();
        orderType2 = SecondOrderChance() ? RandomCardType() : CardType.None;

        switch (orderType1)
        {
            case CardType.Blue:
                firstOrderImage1.sprite = blueOrderIcon;
                break;
            case CardType.Yellow:
                firstOrderImage1.sprite = yellowOrderIcon;
                break;
            case CardType.Green:
                firstOrderImage1.sprite = greenOrderIcon;
                break;
            case CardType.Black:
                firstOrderImage1.sprite = blackOrderIcon;
                break;
        }
        switch (orderType2)
        {
            case CardType.None:
                firstOrderImage2.gameObject.SetActive(false);
                break;
            case CardType.Blue:
                firstOrderImage2.sprite = blueOrderIcon;
                firstOrderImage2.gameObject.SetActive(true);
                break;
            case CardType.Yellow:
                firstOrderImage2.sprite = yellowOrderIcon;
                firstOrderImage2.gameObject.SetActive(true);
                break;
            case CardType.Green:
                firstOrderImage2.sprite = greenOrderIcon;
                firstOrderImage2.gameObject.SetActive(true);
                break;
            case CardType.Black:
                firstOrderImage2.sprite = blackOrderIcon;
                firstOrderImage2.gameObject.SetActive(true);
                break;
        }

        // The look is only visual: the rolled client type is not stored.
        switch(RandomClientType())
        {
            case ClientType.Pagodinho:
                clientImage.sprite = pagodeSprite;
                break;
            case ClientType.Startup:
                clientImage.sprite = startupSprite;
                break;
            case ClientType.SraBubbles:
                clientImage.sprite = sraBubblesSprite;
                break;
        }

    }

    public void StartOrder()
    {
        StartCoroutine(MoveToOrder());
    }   

    public void FinishOrder(bool success)
    {
        StartCoroutine(MoveAway(success));
    }

    public void RefuseClient()
    {
        StartCoroutine(MoveAwayForced());
    }

    #endregion

    #region Private Methods
    private bool SecondOrderChance()
    {
        // Range(1, 101) yields 1..100 and 40 of those pass, so a second order appears 40% of the
        // time.
        int chance = UnityEngine.Random.Range(1, 101);

        return chance <= 40;
    }

    private CardType RandomCardType()
    {
        // Range(0, 4) over five names yields 0..3, so an order is never None.
        return (CardType)UnityEngine.Random.Range(0, Enum.GetNames(typeof(CardType)).Length - 1);
    }

    private ClientType RandomClientType()
    {
        // Range(0, 3) yields one of the three client types.
        return (ClientType)UnityEngine.Random.Range(0, Enum.GetNames(typeof(ClientType)).Length);
    }

    

    /// <summary>
    /// Moves left at 4 units per second and stops once x is at or past the order point, then snaps
    /// exactly onto it. If the order point does not lie left of the current position, the loop is
    /// skipped and the client snaps straight there. The order bubble appears half a second after
    /// the idle pose.
    /// </summary>
    private IEnumerator MoveToOrder()
    {
        animator.Play("WALK");
        while (transform.position.x > orderPosition.position.x)
        {
            Vector2 pos = transform.position;
            pos.x -= Time.deltaTime * 4;
            Debug.Log(pos.x);
            transform.position = pos;
            yield return null;
        }

        transform.position = orderPosition.position;
        animator.Play("IDLE");
        yield return new WaitForSeconds(.5f);
        orderObject.SetActive(true);
    }
    /// <summary>
    /// Timeline: the order bubble leaves; 0.5 s later comes a happy or angry pose; 0.6 s after that
    /// the client walks right at 4 units per second until reaching the start x; then it snaps onto
    /// the start point and waits 0.5 s before raising OnMovedOut.
    /// </summary>
    private IEnumerator MoveAway(bool success)
    {
        orderAnimator.Play("OUT");

        yield return new WaitForSeconds(.5f);
        if (success)
            animator.Play("HAPPY");
        else
            animator.Play("ANGRY");
            
        yield return new WaitForSeconds(.6f);

        while (transform.position.x < startPosition.position.x)
        {
            Vector2 pos = transform.position;
            pos.x += Time.deltaTime * 4;
            Debug.Log(pos.x);
            transform.position = pos;
            yield return null;
        }

        transform.position = startPosition.position;
        yield return new WaitForSeconds(.5f);
        OnMovedOut?.Invoke();
    }
    /// <summary>
    /// Same exit as MoveAway but without a mood pose: the walk-out animation starts after 0.5 s,
    /// and OnMovedOut still fires at the end.
    /// </summary>
    private IEnumerator MoveAwayForced()
    {
        orderAnimator.Play("OUT");

        yield return new WaitForSeconds(.5f);
        animator.Play("WALKOUT");

        while (transform.position.x < startPosition.position.x)
        {
            Vector2 pos = transform.position;
            pos.x += Time.deltaTime * 4;
            Debug.Log(pos.x);
            transform.position = pos;
            yield return null;
        }

        transform.position = startPosition.position;
        yield return new WaitForSeconds(.5f);
        OnMovedOut?.Invoke();
    }

    #endregion
}
