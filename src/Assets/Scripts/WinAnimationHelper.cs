using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts
{
	/// <summary>
	/// The win animation: while the win loop sounds, the cards fall off the bottom of the screen one
	/// after another, kings first; then the congratulation sound plays and the callback runs.
	/// </summary>
	public class WinAnimationHelper : MonoBehaviour
	{
		private const float CARD_FALL_TIME = 0.6f;
		private const float CARD_DELAY = 0.05f;

		private readonly List<Tween> tweens = new List<Tween>();

		private Coroutine coroutine;

		public void Play(List<Card> cards, Action onComplete)
		{
			Stop();
			Sounds.Play(EnumSound.WinLoop, true);
			coroutine = StartCoroutine(Animate(cards, onComplete));
		}

		/// <summary>
		/// Leaves the cards where they are and drops the callback; the next deal puts them back.
		/// </summary>
		public void Stop()
		{
			if (coroutine == null)
				return;

			StopCoroutine(coroutine);
			coroutine = null;
			tweens.ForEach(tween => tween.Kill());
			tweens.Clear();
			Sounds.Stop(EnumSound.WinLoop);
		}

		private IEnumerator Animate(List<Card> cards, Action onComplete)
		{
			// The foundation tops go first, so each falling card uncovers the one under it.
			List<Card> order = new List<Card>(cards);
			order.Sort((a, b) => b.rank.CompareTo(a.rank));

			foreach (Card card in order)
			{
				card.gameObject.SetActive(true);
				RectTransform content = card.contentRectTransform;
				// World space is screen pixels, so a fall of 1.25 screen heights ends below the
				// bottom edge from any start.
				tweens.Add(content.DOMove(content.position + Vector3.down * Screen.height * 1.25f, CARD_FALL_TIME));
				yield return new WaitForSeconds(CARD_DELAY);
			}

			yield return new WaitForSeconds(CARD_FALL_TIME);

			tweens.Clear();
			coroutine = null;
			Sounds.Stop(EnumSound.WinLoop);
			Sounds.Play(EnumSound.CongratulationScreen);
			onComplete.InvokeSafe();
		}
	}
}
