/*
 * Scene-placed popup that warns about spending limits. Awake records the instance and hides the
 * popup. Init shows it above its siblings with a message built from the age band and the limit
 * type, and the confirm button hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class LimitChargeWarning : MonoBehaviour
{
	private static LimitChargeWarning instance;

	[SerializeField]
	private Text tips;

	[SerializeField]
	private Button sure;

	public static LimitChargeWarning Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake()
	{
		instance = this;
		base.gameObject.SetActive(false);
	}

	private void Start()
	{
		sure.onClick.AddListener(OnsureClick);
	}

	internal void Init(AgeType age, LimitTyep type, int costCount)
	{
		Debug.Log(" 初始化信息：       " + age + "        " + type);
		base.gameObject.SetActive(true);
		// SetAsLastSibling draws the popup above the other children of its parent.
		base.gameObject.transform.SetAsLastSibling();
		string text = "";
		// Each age band maps to the upper age shown in the message, so Child8_16 gives 16; an
		// unmatched band leaves the age empty.
		switch (age)
		{
		case AgeType.Child0_8:
			text = "8";
			break;
		case AgeType.Child8_16:
			text = "16";
			break;
		case AgeType.Child16_18:
			text = "18";
			break;
		}
		string text2 = "";
		switch (type)
		{
		case LimitTyep.SignTime:
			text2 = "单次消费不能超过" + AntiIndulgence_SDK.Instance.GetMaxSignTimeChargeCount() + "元";
			break;
		case LimitTyep.Translate:
			text2 = "每月最多消费" + AntiIndulgence_SDK.Instance.GetMaxCumulativeChargeCount() + "元";
			break;
		case LimitTyep.Refuse:
			text2 = "禁止消费";
			break;
		}
		tips.text = "您未满" + text + "周岁" + text2;
	}

	private void OnsureClick()
	{
		base.gameObject.SetActive(false);
	}
}
