/*
 * Caches the object's Selectable in Awake and, on each pointer click, checks whether that control
 * is interactable; an object without a Selectable skips the check.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GaltaNo.Sound
{
    public class ButtonSound : MonoBehaviour, IPointerClickHandler
    {
        private Selectable selectableUI;

        public void OnPointerClick(PointerEventData pointerEventData)
        {
            if (selectableUI != null && !selectableUI.interactable)
            {
                return;
            }
        }

        private void Awake()
        {
            selectableUI = GetComponent<Selectable>();
        }
    }
}
