// Stand-in for DOTween, the tween library: there is no animation, so playing a tween sets its end
// value at once.
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease
	{
		OutBack
	}

	public class Tweener
	{
		internal Transform m_target;

		internal Vector3 m_end;
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener { m_target = target, m_end = endValue };
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T tween, Ease ease) where T : Tweener
		{
			return tween;
		}

		public static T Play<T>(this T tween) where T : Tweener
		{
			tween.m_target.localScale = tween.m_end;
			return tween;
		}
	}
}
