/*
 * Canvas-level panel manager. Awake registers and closes every child panel. LoadUI finds a panel
 * among the children or instantiates it from Resources under UI/, caches it by name and re-sorts
 * sibling order by GetIndex. GetUI loads and shows a panel, and CloseUI runs its Close. The other
 * helpers test whether the pointer is over UI and convert world or pointer positions into points
 * on the canvas.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

internal class UIManager : EventTrigger
{
    /// <summary>
    /// Sorts panels by ascending GetIndex, so a higher index ends up later among the siblings and
    /// draws on top.
    /// </summary>
    private class SortUIMachine : IComparer<AUIBase>
    {
        public int Compare(AUIBase x, AUIBase y)
        {
           return x.GetIndex().CompareTo(y.GetIndex());
        }
    }
	private static UIManager instance;

	[SerializeField]
	private float standarWidth = 1920f;

	[SerializeField]
	private float standarHight = 1080f;

	private Dictionary<string, AUIBase> loadedUI = new Dictionary<string, AUIBase>();

	public static UIManager Instance
	{
		get
		{
			return instance;
		}
	}

	internal Canvas Canvas
	{
		get
		{
			return GetComponent<Canvas>();
		}
	}

	public event Action<PointerEventData> onClickBlank;

	private void Awake()
	{
		// Only the first instance persists across scenes and becomes Instance, but every instance
		// still registers its own children.
		if (instance == null)
		{
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			instance = this;
		}
		for (int i = 0; i < base.transform.childCount; i++)
		{
			string name = base.transform.GetChild(i).gameObject.name;
			if (!loadedUI.ContainsKey(name))
			{
				Debug.Log("name：              " + name);
				LoadUI(name);
				CloseUI(name);
			}
		}
	}

	private void FitSize()
	{
	}

	private AUIBase LoadUI(string name)
	{
		AUIBase aUIBase = null;
		if (!loadedUI.ContainsKey(name))
		{
			// A child with this name wins. Only when there is none is the prefab loaded and
			// instantiated under this canvas, then renamed to drop the (Clone) suffix.
			if (base.transform.Find(name) == null)
			{
				aUIBase = Resources.Load<AUIBase>("UI/" + name);
				if (aUIBase != null)
				{
					aUIBase = UnityEngine.Object.Instantiate(aUIBase, base.transform);
					aUIBase.name = name;
				}
			}
			else
			{
				aUIBase = base.transform.Find(name).GetComponent<AUIBase>();
			}
			if (aUIBase != null)
			{
				loadedUI.Add(name, aUIBase);
			}
			else
			{
				Debug.Log("name" + name);
			}
			OnLayoutGroupFit(aUIBase);
		}
		else
		{
			aUIBase = loadedUI[name];
		}
		// Sorting runs on every call, cache hits included, so sibling order is restored whenever a
		// panel is requested.
		SrotUI();
		return aUIBase;
	}

	private void SrotUI()
	{
		// Each panel moves to its position in the sorted list, so GetIndex values 5, 1 and 3
		// become sibling indexes 2, 0 and 1.
		List<AUIBase> list = new List<AUIBase>(loadedUI.Values);
		list.Sort(new SortUIMachine());
		foreach (AUIBase item in list)
		{
			item.transform.SetSiblingIndex(list.IndexOf(item));
		}
	}

	internal AUIBase GetUI(string name)
	{
		AUIBase aUIBase = LoadUI(name);
		if (!aUIBase.gameObject.activeInHierarchy)
		{
            aUIBase.gameObject.SetActive(true);
		}
		return aUIBase;
	}

	internal T GetUI<T>(string name) where T : AUIBase
	{
		T val = (T)LoadUI(name);
		if (!val.gameObject.activeInHierarchy)
		{
			val.gameObject.SetActive(true);
		}
		return val;
	}

	internal bool IsOpend(string name)
	{
		// An unknown name makes the dictionary lookup throw, and the catch turns that, or any
		// other failure, into false.
		try
		{
			return loadedUI[name].gameObject.activeInHierarchy;
		}
		catch
		{
			return false;
		}
	}

	internal void CloseUI(string name)
	{
		if (loadedUI.ContainsKey(name))
		{
			loadedUI[name].GetComponent<AUIBase>().Close();
		}
	}

	internal void CloseUI(AUIBase ui)
	{
		ui.Close();
	}

	internal bool TouchUI()
	{
		bool flag = EventSystem.current.IsPointerOverGameObject();
		for (int i = 0; i < Input.touchCount; i++)
		{
			if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
			{
				flag = true;
				break;
			}
		}
		return flag;
	}

	internal bool IsPointDownOnUI()
	{
		// The pointer counts as pressed only while the left mouse button is held or the first
		// touch is stationary or moving, so a touch in its Began or Ended frame returns false.
		if (Input.GetMouseButton(0) || (Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved)))
		{
			if (TouchUI())
			{
				return true;
			}
		}
		return false;
	}

	private void OnLayoutGroupFit(AUIBase aUI)
	{
	}

	private void OnFit(GridLayoutGroup gridLayoutGroup)
	{
		// Cell size and spacing are scaled per axis by canvas size over the reference size, so a
		// 200-wide cell on a 960-wide canvas becomes 100.
		Vector2 sizeDelta = Canvas.transform.GetComponent<RectTransform>().sizeDelta;
		Vector2 cellSize = gridLayoutGroup.cellSize;
		Vector2 spacing = gridLayoutGroup.spacing;
		gridLayoutGroup.cellSize = new Vector2(cellSize.x * sizeDelta.x / standarWidth, cellSize.y * sizeDelta.y / standarHight);
		gridLayoutGroup.spacing = new Vector2(spacing.x * sizeDelta.x / standarWidth, spacing.y * sizeDelta.y / standarHight);
	}

	private void OnFit(HorizontalOrVerticalLayoutGroup horizontalOrVerticalLayoutGroup)
	{
		Vector2 sizeDelta = Canvas.transform.GetComponent<RectTransform>().sizeDelta;
		foreach (RectTransform item in horizontalOrVerticalLayoutGroup.transform)
		{
			item.sizeDelta = new Vector2(item.sizeDelta.x * sizeDelta.x / standarWidth, item.sizeDelta.y * sizeDelta.y / standarHight);
		}
	}

	public Vector3 ObjectWorldPosToUIWorldPos(Vector3 worldPoint, Camera camera)
	{
		Vector2 sizeDelta = Canvas.transform.GetComponent<RectTransform>().sizeDelta;
		// Viewport coordinates run from 0 to 1, starting at the bottom-left, and subtracting half
		// the canvas size centers them; viewport x 0.75 on a 1920-wide canvas gives 480.
		Vector3 vector = camera.WorldToViewportPoint(worldPoint);
		Vector3 vector2 = new Vector3(vector.x * sizeDelta.x - sizeDelta.x * 0.5f, vector.y * sizeDelta.y - sizeDelta.y * 0.5f, 0f);
		// Points outside the view are clamped on each axis, so an off-screen object maps to the
		// nearest canvas edge.
		if (vector2.x > sizeDelta.x / 2f)
		{
			vector2.x = sizeDelta.x / 2f;
		}
		else if (vector2.x < (0f - sizeDelta.x) / 2f)
		{
			vector2.x = (0f - sizeDelta.x) / 2f;
		}
		if (vector2.y > sizeDelta.y / 2f)
		{
			vector2.y = sizeDelta.y / 2f;
		}
		else if (vector2.y < (0f - sizeDelta.y) / 2f)
		{
			vector2.y = (0f - sizeDelta.y) / 2f;
		}
		return Canvas.transform.TransformPoint(vector2);
	}

	public Vector3 PointerPosToUIWorldPos(Vector3 pointer)
	{
		Vector2 sizeDelta = Canvas.transform.GetComponent<RectTransform>().sizeDelta;
		// The pointer is taken as canvas units from the bottom-left with no screen scaling, so
		// (960, 540) on a 1920 by 1080 canvas maps to the center.
		Vector3 position = new Vector3(pointer.x - sizeDelta.x * 0.5f, pointer.y - sizeDelta.y * 0.5f, 0f);
		return Canvas.transform.TransformPoint(position);
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		base.OnPointerClick(eventData);
		if (this.onClickBlank != null)
		{
			this.onClickBlank(eventData);
		}
	}

	internal void ButttonDown(string name, Action<bool> callBack)
	{
	}

	internal void Update_AD()
	{
	}

	internal Vector3 GetCanvasSize()
	{
		return Canvas.GetComponent<RectTransform>().sizeDelta;
	}
}
