/*
 * Warning popup that starts hidden: Start wires both the OK button and the backdrop to close it
 * and then hides it at once, and Init shows it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeAvatarWarning : MonoBehaviour
{
    [SerializeField]
    private Button Ok;
    [SerializeField]
    private Button Panel;

    private void Start()
    {
        Ok.onClick.AddListener(OnCloseClick);
        Panel.onClick.AddListener(OnCloseClick);

        OnCloseClick();
    }
    public void Init()
    {
        gameObject.SetActive(true);
    }

    private void OnCloseClick()
    {
        gameObject.SetActive(false);
    }
}
