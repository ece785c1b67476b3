/*
 * Shows a slide-in purchase prompt for one item at a gold price. Show tweens it down to world Y 0
 * and keeps the caller's yes and no callbacks. Either button runs its callback and then hides the
 * prompt. Hiding stops the tween and snaps back to the position recorded at Start.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class DialogBuyItem : Singleton<DialogBuyItem> {
	public ImageChange images;

	Action YesAction = null;
	Action NoAction = null;

	Vector3 savePosition;
	public TextMesh goldText;
    public bool checkShow;
	Transform mTransform;
	void Awake() {
		mTransform = transform;
	}

	void Start() {
		savePosition = mTransform.position;
	}

	public void Hide() { 
		// Killing the tween first stops an unfinished slide from moving the object after it has
		// been reset.
		mTransform.DOKill();
		mTransform.position = savePosition;
        checkShow = false;
    }

	public void Show(int item, int gold, Action OnYesAction, Action OnNoAction = null) {
        checkShow = true;
        mTransform.DOMoveY(0, 0.3f).SetEase(Ease.OutQuad);
		
		
		YesAction = OnYesAction;
		NoAction = OnNoAction;

		images.ChangeImage(item);

		goldText.text = gold.ToString ();
	}

	public void OnClickNo() {
		if (NoAction != null)
			NoAction();
		Hide();
	}

	/// <summary>
	/// Hide runs whether or not a yes callback was given.
	/// </summary>
	public void OnClickYes() {
		if (YesAction != null)
			YesAction();
			Hide();
	}
}
