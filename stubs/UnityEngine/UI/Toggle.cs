// Stand-in for UnityEngine.UI.Toggle and ToggleGroup: isOn raises onValueChanged when it changes; one toggle of a group is on at a time.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        /// <summary>
        /// isOn never shows or hides this graphic here, unlike Unity.
        /// </summary>
        public Graphic graphic;

        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField] private bool m_IsOn;

        private ToggleGroup m_Group;

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null)
                {
                    m_Group.RegisterToggle(this);
                    if (m_IsOn) m_Group.NotifyToggleOn(this);
                }
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                // Turning the last toggle of a group off is allowed here. Unity's group keeps it
                // on, since its allowSwitchOff is false by default.
                m_IsOn = value;
                if (m_IsOn && m_Group != null) m_Group.NotifyToggleOn(this);
                onValueChanged.Invoke(m_IsOn);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        internal void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        // Turning one toggle on turns the others of the group off.
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var other in m_Toggles.ToArray())
            {
                if (other != toggle) other.isOn = false;
            }
        }

        public void SetAllTogglesOff()
        {
            foreach (var toggle in m_Toggles.ToArray()) toggle.isOn = false;
        }
    }
}
