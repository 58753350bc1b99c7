/*
 * Quits the application on confirm, or hides this page on cancel.
 */
using UnityEngine;

public class ExitPage : PageBase
{
    public void ButtonExit()
    {
        Application.Quit();
    }

    public void ButtonCancel()
    {
        this.Hide();
    }
}
