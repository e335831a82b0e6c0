/*
 * Routes pointer events on a card to the nearest Pile above it in the hierarchy, and that pile
 * decides what a drag or click does. Starting a drag or clicking first resumes the game and stops
 * any hint highlight. A click is ignored until the pile calls back to report the previous click
 * handled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts
{
    public class CardInputHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
    {
        private Card card;
        private GameplayManager gameplayManager;
        /// <summary>
        /// This stays false from a click until the pile invokes the callback passed to it, and
        /// clicks made in the meantime are dropped.
        /// </summary>
        private bool lastClickHandled = true;

        public void OnBeginDrag(PointerEventData eventData)
        {
            ResumeGame();

            var parent = GetComponentInParent<Pile>();
            if (parent != null && parent.OnBeginDrag(card, eventData))
            {
                // The pick sound plays only when the pile accepts the drag.
                Sounds.Play(EnumSound.CardPicked);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            var parent = GetComponentInParent<Pile>();
            if (parent == null)
                return;

            parent.OnDrag(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            var parent = GetComponentInParent<Pile>();
            if (parent == null)
                return;

            parent.OnEndDrag(eventData);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (lastClickHandled == false)
            {
                return;
            }
            lastClickHandled = false;

            ResumeGame();

            var pile = GetComponentInParent<Pile>();
            if (pile == null)
            {
                lastClickHandled = true;
                return;
            }

            pile.OnPointerClick(card, eventData, delegate { lastClickHandled = true; });
        }

        private void ResumeGame()
        {
            // The GameplayManager is looked up once and then cached.
            var gameplayManager = this.gameplayManager ?? GetComponentInParent<GameplayManager>();

            this.gameplayManager = gameplayManager;
            gameplayManager.Resume();
            CardAnimationHelper.StopHintAnimations();
        }

        private void Awake()
        {
            card = GetComponentInParent<Card>();
        }
    }
}
