/*
 * Base for UI panels: GetIndex gives the sort order used by the panel manager, and each callback
 * fires at most once per assignment because it is cleared after being invoked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

internal abstract class AUIBase : MonoBehaviour
{
	public Action onClose;

	public Action onGoNext;

	public Action onGoBack;

	private Action over;

	internal abstract int GetIndex();

	protected void GoNext()
	{
		if (onGoNext != null)
		{
			onGoNext();
			onGoNext = null;
		}
	}

	protected void GoBack()
	{
		if (onGoBack != null)
		{
			onGoBack();
			onGoBack = null;
		}
	}

	internal void Close()
	{
		if (onClose != null)
		{
			onClose();
			onClose = null;
		}
		// The panel is hidden even when no close callback was set.
		gameObject.SetActive(false);
	}
}
