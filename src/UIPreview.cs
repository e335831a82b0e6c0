/*
 * A preview and confirm panel for a background, card-back and card-face set. Show fills the
 * images, showing the face as the king of spades, and stores two callbacks. Cancel closes the
 * panel without changes. Done writes all three skins to ProfileStorage and raises the root's
 * skin-changed event. It calls onDone at once and onHidden after the hide transition.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPreview : MonoBehaviour
{

    [SerializeField] private Image imageBackground;
    [SerializeField] private Image imageBack;
    [SerializeField] private Image imageFace;
    [SerializeField] private Button buttonCancel;
    [SerializeField] private Button buttonDone;

    private SkinBackground skinBackground;
    private SkinCardBack skinBack;
    private Assets.Scripts.SkinCardFace skinFace;
    private IPresenter presenter;
    private Action onDone;
    private Action onHidden;

    public void Show(SkinBackground backgroundSkin, SkinCardBack cardBackSkin, Assets.Scripts.SkinCardFace cardFaceSkin, Action onDone, Action onHidden = null)
    {
        skinBackground = backgroundSkin;
        skinBack = cardBackSkin;
        skinFace = cardFaceSkin;

        this.onDone = onDone;
        this.onHidden = onHidden;

        imageBackground.overrideSprite = skinBackground.sprite;
        imageBack.overrideSprite = skinBack.sprite;
        imageFace.overrideSprite = skinFace.GetFace(Assets.Scripts.Card.Suit.Spade, Assets.Scripts.Card.Rank.King);

        gameObject.SetActive(true);
        // The presenter is fetched here too, since Show may run before this object's Awake has.
        presenter = presenter ?? GetComponent<IPresenter>();
        presenter.Show();
    }

    private void OnClickCancel()
    {
        presenter.Hide(() =>
        {
            gameObject.SetActive(false);
        });
    }

    private void OnClickDone()
    {
        // All three skins are committed together, even if only the background differs from the
        // current set.
        ProfileStorage.skinBackground = skinBackground;
        ProfileStorage.skinBack = skinBack;
        ProfileStorage.skinFace = skinFace;
        ApplicationRoot.instance.SkinChanged();
        // onDone runs before the hide animation and onHidden after it. Either may be null.
        onDone.InvokeSafe();
        presenter.Hide(() =>
        {
            gameObject.SetActive(false);
            onHidden.InvokeSafe();
        });
    }

    private void Awake()
    {
        presenter = GetComponent<IPresenter>();
        buttonCancel.onClick.AddListener(OnClickCancel);
        buttonDone.onClick.AddListener(OnClickDone);
    }
}
