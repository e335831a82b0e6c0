/*
 * Plays the subclass's sound each time the object receives a pointer click.
 */
using UnityEngine.EventSystems;

namespace GaltaNo.Sound
{
    public abstract class SoundHandlerClick : SoundHandler, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData pointerEventData)
        {
            Handle();
        }
    }
}
