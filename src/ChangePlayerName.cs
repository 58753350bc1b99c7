/*
 * A dialog that checks and saves a new player name. Show only stores a callback, and Hide
 * deactivates the dialog and then runs it. The close and outside buttons hide without saving.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChangePlayerName : MonoBehaviour
{
    private RectTransform myRect;
    
    [SerializeField] private Text inputName;

    [SerializeField] public InputField input;

    [SerializeField] private TextMeshProUGUI errorText;

    [SerializeField] private Button btnChangeName;

    [SerializeField] private Button btnClose;

    [SerializeField] private Button btnOut;

    private Action onHide;

    public void Awake()
    {
        btnChangeName.onClick.AddListener(() =>
        {
            OnButtonChange();
        });
        btnClose.onClick.AddListener(Hide);
        btnOut.onClick.AddListener(Hide);
        myRect = GetComponent<RectTransform>();
    }

    private void Start()
    {
        transform.SetAsLastSibling();
    }

    public void Show(Action onHide)
    {
        // The object is not activated here, so the caller must activate it.
        this.onHide = onHide;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        onHide?.Invoke();
    }

    public void OnButtonChange()
    {
        // A name longer than 8 characters shows the error and clears the text; a blank or
        // whitespace-only name leaves the dialog open with no error.
        if (TextChange(inputName.text))
        {
            if (string.IsNullOrEmpty(inputName.text.Trim()))
            {
                return;
            }
            // The untrimmed text is saved, so surrounding spaces are kept.
            SingletonBind<GameData>.Instance.SetPlayerName(inputName.text);
            Hide();
        }
        else
        {
            inputName.text = "";
        }
    }

    public bool TextChange(string str)
    {
        if (str.Length > 8)
        {
            errorText.gameObject.SetActive(true);
            errorText.text = "最多十个字符!";
            return false;
        }

        errorText.gameObject.SetActive(false);
        return true;
    }
}
