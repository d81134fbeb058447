using UnityEngine;

namespace Note
{
    public class Note_Panel_Object : ViewBase
    {
        # region Static Public Properties
        /// <summary>
        /// Set by the first instance whose Awake runs; any later instance logs an error, leaves
        /// this unchanged and skips Init, so its own properties stay null.
        /// </summary>
        public static Note_Panel_Object SharedInstance { get; private set; }
        # endregion Static Public Properties

        # region Public Properties
        public UIPanel topPanel { get; private set;}
        public UIPanel popupPanel { get; private set;}
        /// <summary>
        /// Init does not set this; it stays null until SetTimelineTable is called.
        /// </summary>
        public UITable timelineTable { get; private set; }
        public View_PanelModal modal { get; private set; }
        public GameObject objectContainer { get; private set; }

        public UISprite tlWhiteModal { get; private set; }
        public UISprite detailWhiteModal { get; private set; }
        # endregion Public Properties

        #region Private Methods
        void Awake()
        {
            if (SharedInstance != null)
            {
                Debug.LogError("Error!!シングルトン");
                return;
            }
            SharedInstance = this;
            Init();
        }

        private void Init()
        {
            topPanel = GetComponent<UIPanel>();
            popupPanel = GetScript<UIPanel>("View_Note_Popup");
            objectContainer = GetScript<UIWidget>("ListItemContainer").gameObject;
            modal = View_PanelModal.Create();
            modal.IsEnable = false;
            // The modal starts disabled, and NGUI draws a panel with a higher depth above those
            // with lower depths.
            modal.GetComponent<UIPanel>().depth = 60;
            tlWhiteModal = GetScript<UISprite>("WhiteModalTimeline");
            detailWhiteModal = GetScript<UISprite>("WhiteModalDetail");
        }

        #region TimelineTable
        public void SetTimelineTable(UITable table)
        {
            timelineTable = table;
        }
        #endregion

        #region PopupMessage
        /// <summary>
        /// Works through SharedInstance rather than this, so the popup always lands under the
        /// singleton's popupPanel. The modal is switched off before the popup is shown.
        /// </summary>
        public void PopupMessage(string message)
        {
            SharedInstance.modal.IsEnable = false;
            var popup = Common.Popup.Show(message, Common.PopupType.OK, 100, -5f);
            // After reparenting, position and scale are reset so the popup sits at the popup
            // panel's origin at unit scale.
            popup.transform.parent =SharedInstance.popupPanel.transform;
            popup.transform.localPosition = Vector3.zero;
            popup.transform.localScale = Vector3.one;
        }
        #endregion

        # region IsEnabledButton
        /// <summary>
        /// There is only a setter. It covers this object and all its children.
        /// </summary>
        public override bool IsEnableButton
        {
            set
            {
                foreach (var btn in gameObject.GetComponentsInChildrenAndMyself<UIButton>())
                {
                    // For buttons whose name contains "Tab", only the component's enabled flag is
                    // set; all other buttons use NGUI's isEnabled.
                    if (btn.name.Contains("Tab"))
                    {
                        btn.enabled = value;
                        continue;
                    }
                    btn.isEnabled = value;
                }

                foreach (var tgl in gameObject.GetComponentsInChildrenAndMyself<UIToggle>())
                {
                    if (tgl.name.Contains("Tab"))
                    {
                        tgl.enabled = value;
                        continue;
                    }
                    // Toggles have enabled set to the value whether or not their name contains
                    // "Tab".
                    tgl.enabled = value;
                }
            }
        }
        #endregion IsEnabledButton
        #endregion Private Methods
    }
}
