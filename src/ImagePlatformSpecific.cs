/*
 * On each enable, shows the serialized Android sprite as the override, resizes to its native size,
 * then runs the normal Image enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImagePlatformSpecific : Image
{
    [SerializeField]
    private Sprite m_SpriteAndroid;

    protected override void OnEnable()
    {
        if (overrideSprite != m_SpriteAndroid)
        {
            overrideSprite = m_SpriteAndroid;
        }

        SetNativeSize();

        base.OnEnable();
    }
}
