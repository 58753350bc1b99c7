/*
 * Records every Unity log message while enabled and shows them in an IMGUI window with Clear, Hide
 * and Collapse controls. The window stays hidden until the primary mouse button is held for five
 * seconds away from UI elements; Update only watches for that hold while the window is closed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class IngameConsole : SingletonFreeAlive<IngameConsole>
{
    struct Log
    {
        public string time;
        public string message;
        public string stackTrace;
        public LogType type;

        public Log(string message, string stackTrace, LogType type)
        {
            // Time is stamped when the message arrives, in the short local time format.
            this.time = System.DateTime.Now.ToShortTimeString();
            this.message = message;
            this.stackTrace = stackTrace;
            this.type = type;
        }
    }

    private bool show = false; // open/hide the window
    private bool collapse = false; // collapse enable
    /// <summary>
    /// Grows with every message until Clear is pressed.
    /// </summary>
    List<Log> logs = new List<Log>();
    // For debugging purpose, so each size should bigger to be able to fit Android devices
    Rect windowRect = new Rect(20, 20, Screen.width - 40, Screen.height / 3 - 20);
    private const int margin = 20;
    Vector2 scrollPosition;

    /// <summary>
    /// Covers all five LogType values, so the lookup when drawing never misses.
    /// </summary>
    private static readonly Dictionary<LogType, Color> logTypeColors = new Dictionary<LogType, Color>()
    {
        { LogType.Assert, Color.red },
        { LogType.Error, Color.red },
        { LogType.Exception, Color.red },
        { LogType.Log, Color.white },
        { LogType.Warning, Color.yellow },
    };

    void OnEnable()
    {
        Application.logMessageReceived += RecordLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= RecordLog;
    }

    public void Show()
    {
        show = true;
    }

    public void Hide()
    {
        show = false;
    }

    private void RecordLog(string message, string stackTrace, LogType type)
    {
        logs.Add(new Log(message, stackTrace, type));
    }

    void OnGUI()
    {
        if (!show)
        {
            return;
        }
        // Storing the returned rect keeps the window where the user dragged it.
        windowRect = GUILayout.Window(123456, windowRect, ShowConsoleWindow, "Console");
    }

    void ShowConsoleWindow(int windowID)
    {
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        for (int i = 0; i < logs.Count; i++)
        {
            var log = logs[i];
            // Collapse only hides a message equal to the one just before it: A, A, B, A shows as
            // A, B, A.
            if (collapse && i > 0)
            {
                var previousMessage = logs[i - 1].message;
                if (log.message.Equals(previousMessage))
                {
                    continue;
                }
            }
            GUI.contentColor = logTypeColors[log.type];
            GUILayout.Label(string.Format("{0}: {1}", log.time, log.message));
        }
        GUILayout.EndScrollView();
        // Reset so the buttons below are not tinted by the last log colour.
        GUI.contentColor = Color.white;
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Clear"))
        {
            logs.Clear();
        }
        if (GUILayout.Button("Hide"))
        {
            Hide();
        }
        collapse = GUILayout.Toggle(collapse, "Collapse", GUILayout.ExpandWidth(false));
        GUILayout.EndHorizontal();
        GUI.DragWindow(windowRect);
    }

    void Update()
    {
        if (show)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            CheckBeginHold();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            CheckEndHold();
        }

    }

    bool holdToShow = false;

    void CheckBeginHold()
    {
        // Presses on UI elements, or while a hold is already pending, do not start the timer.
        if (holdToShow || (EventSystem.current && EventSystem.current.IsPointerOverGameObject()))
        {
            return;
        }
        holdToShow = true;
        // A new press replaces any pending check, so the 5-second wait restarts from this press.
        if (IsInvoking("CheckHoldingTimeToShow"))
        {
            CancelInvoke("CheckHoldingTimeToShow");
        }
        Invoke("CheckHoldingTimeToShow", 5);
    }

    public void CheckEndHold()
    {
        if (!holdToShow)
        {
            return;
        }
        // The invoke stays scheduled but finds the flag cleared: press, release at 2 s, and the
        // check at 5 s shows nothing.
        holdToShow = false;
    }

    void CheckHoldingTimeToShow()
    {
        if (!holdToShow)
        {
            return;
        }
        Show();
        holdToShow = false;
    }
}
