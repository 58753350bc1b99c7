/*
 * A popup reached through a static instance that is set in Awake. It starts hidden, Appear shows
 * it, and the close button and the panel button both hide it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoAdWarning : MonoBehaviour
{
    private static NoAdWarning instance;


    [SerializeField]
    private Button closeBtn;

    [SerializeField]
    private Button Panel;

    public static NoAdWarning Instacne
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
        closeBtn.onClick.AddListener(CloseBtnCallBack);
        Panel.onClick.AddListener(CloseBtnCallBack);
    }

    private void CloseBtnCallBack()
    {
        gameObject.SetActive(false);
    }
    public void Appear()
    {
        gameObject.SetActive(true);
    }
}
