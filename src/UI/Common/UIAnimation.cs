/*
 * Tween helpers on DOTween for RectTransforms. Static Move and Scale first set the start value and
 * then start the tween. The overloads that return UIAnimation put that tween first in a sequence,
 * so AddMove and AddScale can chain further steps on the same target, played one after another.
 * The callback overloads attach an OnComplete instead. Fade loops an alpha tween forever.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace Lannono.UI.Common
{
	public class UIAnimation
	{
		private RectTransform _target;
		private Tweener _tweener;
		private Sequence _mySequence;
		/// <summary>
		/// Wraps an already started tween as the first step of a new sequence.
		/// </summary>
		private UIAnimation(Tweener tw, RectTransform target)
		{
			this._tweener = tw;
			this._target = target;
			// Initialises DOTween with recycling off, safe mode on and errors-only logging, on
			// every construction.
			DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
			this._mySequence = DOTween.Sequence();
			this._mySequence.Append(tw);
		}
		public UIAnimation(RectTransform target)
		{
			this._target = target;
			DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
			this._mySequence = DOTween.Sequence();
		}
		~UIAnimation()
		{
			Debug.Log("我背删除了");
		}
		private Tweener GetTweener()
		{
			return this._tweener;
		}
		public static UIAnimation Move(RectTransform target, Vector3 fromPos, Vector3 toPos, float duration)
		{
			target.anchoredPosition = fromPos;
			Tweener tw = target.DOAnchorPos(toPos, duration, false);
			return new UIAnimation(tw, target);
		}
		public static void Fade(GameObject target, float min, float onceFadeDuration)
		{
			// A loop count of -1 with Yoyo fades to min and back forever. This covers the root and
			// its direct children only; children without an Image are skipped, and the root must
			// have an Image.
			target.GetComponent<Image>().DOFade(min, onceFadeDuration).SetLoops(-1, LoopType.Yoyo);
			for (int i = 0; i < target.transform.childCount; i++)
			{
				Image component = target.transform.GetChild(i).GetComponent<Image>();
				if (component != null)
				{
					component.DOFade(min, onceFadeDuration).SetLoops(-1, LoopType.Yoyo);
				}
			}
		}
		public static void Move(RectTransform target, Vector3 fromPos, Vector3 toPos, float duration, TweenCallback CompleteCallBack)
		{
			target.anchoredPosition = fromPos;
			target.DOAnchorPos(toPos, duration, false).OnComplete(CompleteCallBack);
		}
		public static UIAnimation Scale(RectTransform target, Vector3 fromScale, Vector3 toScale, float duration)
		{
			target.localScale = fromScale;
			Tweener tw = target.DOScale(toScale, duration);
			return new UIAnimation(tw, target);
		}
		public UIAnimation AddScale(Vector3 toScale, float duration)
		{
			this._mySequence.Append(this._target.DOScale(toScale, duration));
			return this;
		}
		/// <summary>
		/// Attaches the callback to this step's own tween, so it fires when this step ends, not
		/// when the whole sequence ends.
		/// </summary>
		public void AddScale(Vector3 toScale, float duration, TweenCallback CompleteCallBack)
		{
			Tween tween = this._target.DOScale(toScale, duration);
			this._mySequence.Append(tween);
			tween.OnComplete(CompleteCallBack);
		}
		public UIAnimation AddMove(Vector3 toPos, float duration)
		{
			this._mySequence.Append(this._target.DOAnchorPos(toPos, duration, false));
			return this;
		}
		public void AddMove(Vector3 toPos, float duration, TweenCallback CompleteCallBack)
		{
			Tween tween = this._target.DOAnchorPos(toPos, duration, false);
			this._mySequence.Append(tween);
			tween.OnComplete(CompleteCallBack);
		}
		/// <summary>
		/// Takes a plain Transform and returns nothing, so this tween cannot be chained.
		/// </summary>
		public static void Scale(Transform target, Vector3 fromScale, Vector3 toScale, float duration, TweenCallback CompleteCallBack)
		{
			target.localScale = fromScale;
			target.DOScale(toScale, duration).OnComplete(CompleteCallBack);
		}
	}
}
