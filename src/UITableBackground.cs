/*
 * Shows the profile's background sprite on the table and updates it whenever the root reports a
 * skin change.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITableBackground : MonoBehaviour
{
    [SerializeField] private Image image;

    private void Awake()
    {
        // The current skin is applied at once, so the table is correct before any change event
        // fires.
        OnSkinChanged();
        ApplicationRoot.instance.eventSkinChanged += OnSkinChanged;
    }

    private void OnSkinChanged()
    {
        image.overrideSprite = ProfileStorage.skinBackground.sprite;
    }

}
