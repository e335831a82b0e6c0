/*
 * Drives the card animations with DOTween: dealing, shaking, flipping, flying a card between
 * parents, highlight pulses, and moving cards between the deck and waste piles. Each animation
 * that blocks play locks through LockInput and unlocks in the tween's completion, and keyed
 * callers pass the same key to both calls. FlyTowards only works after SetUpFlyRootTransform has
 * run, and AnimateDeckReset uses it for its flights. The current hint tween lives in one shared
 * static field, so a new highlight or StopHintAnimations ends the previous one. The deck routines
 * are coroutines that space their cards with WaitForSeconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public static class CardAnimationHelper
    {
        private const float CARD_DEAL_FLY_TIME  = 0.3f;
        private const float FLY_TOWARDS_TIME    = 0.3f;
        private const float DECK_RESET_TIME     = 0.3f;
        private const float DECK_SHIFT_DELAY    = 0.1f;

        /// Card shake values
        private const float SHAKE_DURATION = 0.03f;
        private const float SHAKE_FORCE = 20f;

        //Highlight Animation Object
        private static Tweener hintTweener;

        /// <summary>
        /// Container that flying cards are reparented to while in flight; it is null until
        /// SetUpFlyRootTransform runs, and FlyTowards does nothing while it is null.
        /// </summary>
        private static RectTransform flyRootTransform;

        public static void SetUpFlyRootTransform(RectTransform rootTransform)
        {
            flyRootTransform = rootTransform;
        }

        public static void AnimateDeal(Card card)
        {
            //Set off-screen position in card rotation space
            card.contentRectTransform.anchoredPosition3D = card.contentRectTransform.
                InverseTransformPoint(Vector3.up * -1000);

            //Start moving the card through the local rect position up towards
            //its parent rect transform
            LockInput();
            // The content starts 1000 units below the world origin, converted into its own local
            // space, and slides back to its anchor at zero in 0.09 s; the unkeyed lock taken just
            // above is released on arrival.
            card.contentRectTransform.DOAnchorPos3D(Vector3.zero, 0.09f).OnComplete(
                delegate
                {
                    UnlockInput();
                });
        }

        public static void AnimateShake(Card card)
        {
            LockInput();
            // Starting at the left extreme makes the yoyo swing evenly around zero.
            card.contentRectTransform.SetAnchoredPositionX(SHAKE_FORCE * - 1);
            // Eight yoyo loops of 0.03 s swing between -20 and +20 for 0.24 s in total; an even
            // loop count ends back at -20, so the completion snaps the card to 0.
            card.contentRectTransform.DOAnchorPosX(SHAKE_FORCE, SHAKE_DURATION).SetLoops(8, LoopType.Yoyo).SetEase(Ease.Linear).OnComplete(
                delegate
                {
                    card.contentRectTransform.SetAnchoredPositionX(0);
                    UnlockInput();
                });

        }

        public static void AnimateShakeCards(List<Card> dragPile)
        {
            var shakeRatio = SHAKE_FORCE * -1;

            LockInput();
            for (int i = 0; i < dragPile.Count; i++)
            {
                dragPile[i].contentRectTransform.SetAnchoredPositionX(SHAKE_FORCE * - 1);
            }

            // One tween drives a single shared value and writes it to every card, so the whole
            // pile moves in step; the list is read on each update, so it must not change during
            // the shake.
            var shakeTween = DOTween.To(() => shakeRatio , (value  ) => {

                shakeRatio = value;
                for (int i = 0; i < dragPile.Count; i++)
                {
                    dragPile[i].contentRectTransform.SetAnchoredPositionX(value);
                }

            }, SHAKE_FORCE, SHAKE_DURATION).SetLoops(8, LoopType.Yoyo).SetEase(Ease.Linear).OnComplete(
                delegate
                {
                    for (int i = 0; i < dragPile.Count; i++)
                    {
                        dragPile[i].contentRectTransform.SetAnchoredPositionX(0);
                    }
                    UnlockInput();
                });

        }
        public static void FlyTowards(Card card,
                                      Vector3 fromAnchoredPosition,
                                      bool doLock = true,
                                      Action callback = null)
        {
            // Without a fly root the method returns before it locks or moves anything, and
            // callback is not invoked.
            if (flyRootTransform == null)
            {
                Debug.LogError("Root transform for auto fly wasn't set up");
                return;
            }

            // A random key for each call ties this lock to the unlock in this call's own
            // completion handler.
            int randomKey = UnityEngine.Random.Range(int.MinValue, int.MaxValue);

            // The content is placed at the given offset inside the card before reparenting, and
            // SetParent keeps its world position, so the flight starts from where the caller
            // asked.
            card.contentRectTransform.anchoredPosition3D = fromAnchoredPosition;

            //Save the original parent
            var originalParent = card.contentRectTransform.parent;

            //Convert world space into the fly-root space
            Vector3 worldPosition = originalParent.TransformPoint(Vector3.zero);

            //Set our card up to the fly-root
            card.contentRectTransform.SetParent(flyRootTransform);

            //Resolve as the last sibling - always on top of other elements
            //which are located in the fly-root
            card.contentRectTransform.SetAsLastSibling();

            //And convert from world space to the local 
            Vector3 localStartPosition = flyRootTransform.InverseTransformPoint(worldPosition);

            //Lock input if needed
            if (doLock)
            {
                LockInput(randomKey);
            }

            //Save the target local rect position to restore final card position
            Vector2 targetAnchoredPos = (card.transform as RectTransform).anchoredPosition;

            //Start moving the card through the local rect position up towards
            //its parent rect transform
            card.contentRectTransform.DOAnchorPos3D(localStartPosition, FLY_TOWARDS_TIME).
                OnComplete(delegate
                {
                    //Return the card back to the original rect transform
                    //and set proper local position and sibling order
                    card.contentRectTransform.SetParent(originalParent);
                    // Zeroing the content puts it back on the card's own anchor, which is where
                    // the flight ended.
                    card.contentRectTransform.anchoredPosition3D = Vector3.zero;
                    (card.transform as RectTransform).anchoredPosition = targetAnchoredPos;

                    //Unlock input if needed
                    if (doLock)
                    {
                        UnlockInput(randomKey);
                    }

                    //Invoke callback if exists
                    callback.InvokeSafe();
                });
        }

        public static void AnimateCardOpen(Card card, Action onComplete = null)
        {
            int randomKey = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
            LockInput(randomKey);
            // Rotating to 90° on Y turns the card edge-on, and then it turns back; Open runs only
            // after both 0.1 s halves, 0.2 s in total.
            card.transform.DOLocalRotate(new Vector3(0, 90, 0), DECK_SHIFT_DELAY).OnComplete(() =>
            {
                card.transform.DOLocalRotate(Vector3.zero, DECK_SHIFT_DELAY).OnComplete(() =>
                {
                    card.Open(true);
                    UnlockInput(randomKey);
                    onComplete.InvokeSafe();
                });
            });
        }

        /// <summary>
        /// Turns the card edge-on and back, then releases the lock taken here and calls back.
        /// </summary>
        public static void AnimateCardClose(Card card, Action callback)
        {
            int randomKey = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
            LockInput(randomKey);
            card.transform.DOLocalRotate(new Vector3(0, 90, 0), DECK_SHIFT_DELAY).OnComplete(() =>
            {
                card.transform.DOLocalRotate(Vector3.zero, DECK_SHIFT_DELAY).OnComplete(() =>
                {
                    UnlockInput(randomKey);
                    callback.InvokeSafe();
                });
            });
        }

        /// <summary>
        /// A null card is ignored; otherwise its HighLight image pulses and is hidden afterwards.
        /// </summary>
        public static void HighlightCard(Card card, int cardsCount = 1)
        {
            if (card == null)
            {
                return;
            }
            var effectImage = card.HighLight;
            HighlightImage(effectImage, cardsCount, true);
        }

        public static void HighlightImage(Image effectImage, int cardsCount = 1, bool disableAfter = true, Color? startColor = null, Color? resultColor = null)
        {
            // Finishing the previous hint runs its completion first, which restores that image's
            // size, so the size read next is the unenlarged one.
            StopHintAnimations();
            Vector2 originalHighLightSize = effectImage.rectTransform.sizeDelta;
            // Each extra card adds 61 units of height, so cardsCount 3 adds 122.
            effectImage.rectTransform.sizeDelta += new Vector2(0, 61 * (cardsCount - 1));
            effectImage.gameObject.SetActive(true);
            effectImage.color = startColor != null ? (Color)startColor : new Color(1, 1, 1, 1);
            // Three 0.6 s yoyo loops fade to resultColor, back, and to resultColor again (1.8 s).
            // The completion then resets the image to opaque white and its original size, whatever
            // colors were passed.
            hintTweener = DOTween.To(() => effectImage.color, x => effectImage.color = x, resultColor != null ? (Color)resultColor : new Color(1, 1, 1, 0), 0.6f).SetLoops(3, LoopType.Yoyo).OnComplete(() => {
                if (disableAfter)
                {
                    effectImage.gameObject.SetActive(false);
                }
                effectImage.color = new Color(1, 1, 1, 1);
                effectImage.rectTransform.sizeDelta = originalHighLightSize;
            });

        }


        public static IEnumerator AnimateDeckReset(PileWaste pileWaste, PileDeck pileDeck,
           Action callback)
        {
            // All waste cards are closed before any of them move.
            foreach (var card in pileWaste.GetCardList())
            {
                card.Close();
            }
            // The 0.3 s reset is split across the cards, so 12 cards give 0.025 s per step.
            float singleCardDelay = DECK_RESET_TIME / pileWaste.cardsCount;

           
            LockInput();
            int cardsCounter = 0;
            while (pileWaste.cardsCount > 0)
            {
                Card card = pileWaste.GetCard();

                //Save worldPos before putting a card to the deck
                Vector3 worldPos = card.transform.TransformPoint(Vector3.zero);

                pileDeck.Add(card);

                card.gameObject.SetActive(true);

                // Only the first three cards taken fly and wait. The rest move to the deck in one
                // pass without animation.
                if (cardsCounter < 3)
                {
                    cardsCounter++;
                    FlyTowards(card, card.transform.InverseTransformPoint(worldPos), doLock: false);
                    yield return new WaitForSeconds(singleCardDelay);
                }
            }
            // Waiting the full reset time lets the last 0.3 s flight finish before the deck is
            // refreshed.
            yield return new WaitForSeconds(DECK_RESET_TIME);
            pileDeck.RefreshDeck();

            // The callback runs while input is still locked, and the unlock comes after it.
            callback.InvokeSafe();

            UnlockInput();
        }

        public static void StopHintAnimations()
        {
            // Complete(true) also fires the OnComplete callback, which restores the image, before
            // Kill discards the tween.
            hintTweener.Complete(true);
            hintTweener.Kill();
        }

        public static void AnimateDrawFromDeck(int cardsToDraw, PileDeck pileDeck, PileWaste pileWaste, Action callback)
        {
            // The deck component hosts the coroutine, so the coroutine stops if that object is
            // disabled or destroyed.
            pileDeck.StartCoroutine(DrawFromDeck(cardsToDraw, pileDeck, pileWaste, callback));
        }

        private static IEnumerator DrawFromDeck(int cardsCount, PileDeck pileDeck, PileWaste pileWaste, Action callback)
        {
            // One fixed key serves both the lock and every unlock path of this draw.
            int lockKey = 4234;
            LockInput(lockKey);
            for (int i = 0; i < cardsCount; i++)
            {
                Card card = pileDeck.GetCard();
                // An empty deck ends the draw early, after unlocking, laying out the waste and
                // calling back.
                if (card == null)
                {
                    UnlockInput(lockKey);
                    pileWaste.RefreshLayout();
                    callback.InvokeSafe();
                    yield break;
                }
				pileDeck.RefreshDeck();
                card.Open(false);
                card.transform.SetAsLastSibling();
                // Shift runs before WorldTopCardPosition is read as the flight target, and the
                // card joins the waste only when its 0.1 s move ends.
                pileWaste.Shift();
                card.transform.DOMove(pileWaste.WorldTopCardPosition, DECK_SHIFT_DELAY)
                    .SetEase(Ease.OutQuart).
		            OnComplete(delegate
		            {
              			pileWaste.Add(card);
                    });

                // Waiting one move's length per card spaces the draws, so drawing 3 cards takes
                // about 0.3 s.
                yield return new WaitForSeconds(DECK_SHIFT_DELAY);
            }

            callback.InvokeSafe();
            UnlockInput(lockKey);
            pileWaste.RefreshLayout();
        }

        /// <summary>
        /// Both input systems are locked under the same key, or under none, and UnlockInput
        /// releases them in the same order.
        /// </summary>
        private static void LockInput(int? lockKey = null)
        {
            InputHelper.LockInput(lockKey);
            GameplayState.Lock(lockKey);
        }

        private static void UnlockInput(int? lockKey = null)
        {
            InputHelper.UnlockInput(lockKey);
            GameplayState.Unlock(lockKey);
        }
    }
}
