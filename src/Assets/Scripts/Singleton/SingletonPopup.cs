using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

// A popup the scene holds, shown or hidden; Instance is null where the scene holds none.
public class SingletonPopup<T> : PopupBase where T : MonoBehaviour
{
	private static T instance;

	private Action onHidden;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>(true);
			}
			return instance;
		}
	}

	// Shows the popup on top; with animate it scales in and onShown runs when it stands. onHidden runs when it is hidden.
	public void Show(Action onShown = null, bool animate = false, Action onHidden = null)
	{
		this.onHidden = onHidden;
		transform.SetAsLastSibling();
		gameObject.SetActive(true);
		Stack<PopupBase> stack = PopupManager.Instance.popupStacks;
		if (!stack.Contains(this))
		{
			stack.Push(this);
		}
		if (animate)
		{
			transform.localScale = Vector3.one * 0.5f;
			transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack).OnComplete(() =>
			{
				if (onShown != null)
				{
					onShown();
				}
			});
		}
		else if (onShown != null)
		{
			onShown();
		}
	}

	public override void Hide()
	{
		Hide(null);
	}

	public void Hide(Action callback)
	{
		gameObject.SetActive(false);
		Stack<PopupBase> stack = PopupManager.Instance.popupStacks;
		if (stack.Contains(this))
		{
			PopupBase[] shown = stack.ToArray();
			stack.Clear();
			for (int i = shown.Length - 1; i >= 0; i--)
			{
				if (shown[i] != this)
				{
					stack.Push(shown[i]);
				}
			}
		}
		Action hidden = onHidden;
		onHidden = null;
		if (callback != null)
		{
			callback();
		}
		if (hidden != null)
		{
			hidden();
		}
	}
}
