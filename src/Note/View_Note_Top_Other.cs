/*
 * Sets up a two-tab Note top screen, user timeline and user greetings, on top of the shared base
 * behavior. Init builds the common widgets, wires the tabs, highlights the starting tab and starts
 * the initial load. A tab click is ignored while loading; otherwise it clears the list and
 * requests that tab's first page as a reload.
 */
using UnityEngine;

using Common;
using Data;

namespace Note
{
    public class View_Note_Top_Other : View_Note_Top_Base
    {
        public void Init()
        {
            // Must come first, because TabSpriteSet and InitRequestHelper use the widgets and list
            // it creates.
            InitCommonObject();
            timelineTab = new UIButton[2];
            timelineTab[0] = GetScript<UIButton>("UserTimelineTab");
            timelineTab[1] = GetScript<UIButton>("UserGreetingTab");

            timelineTab[0] = GetScript<UIButton>("UserTimelineTab");
            timelineTab[1] = GetScript<UIButton>("UserGreetingTab");

            EventDelegate.Add(timelineTab[0].onClick, OnClickUserTimelineTab);
            EventDelegate.Add(timelineTab[1].onClick, OnClickUserGreetingTab);
            TabSpriteSet((int)ToNoteSceneParam.data.Tab);

            StartCoroutine(InitRequestHelper());
        }

        private void OnClickUserTimelineTab()
        {
            if (!Note_RequestHelper.SharedInstance.isLoading)
            {
                Note_Panel_Object.SharedInstance.tlWhiteModal.gameObject.SetActive(true);
                Note_RequestHelper.SharedInstance.isLoading = true;
                DestroyListItem();
                Note_Panel_Object.SharedInstance.modal.IsEnable = true;

                LockInputManager.SharedInstance.IsLock = true;
                TabSpriteSet((int)NoteTimelineType.UserTimeline);
                Note_RequestHelper.SharedInstance.timelineRequestFrom = 0;
                Note_RequestHelper.SharedInstance.reloadFlag = true;
                Note_RequestHelper.SharedInstance.RequestUserTimeline(RequestTimelineDone);

            }
        }

        private void OnClickUserGreetingTab()
        {
            if (!Note_RequestHelper.SharedInstance.isLoading)
            {
                Note_Panel_Object.SharedInstance.tlWhiteModal.gameObject.SetActive(true);
                Note_RequestHelper.SharedInstance.isLoading = true;
                DestroyListItem();
                // Greetings show the posting widget at once; TimelineSet sets its final visibility
                // from selectedTimeline when the page arrives.
                postingNote.gameObject.SetActive(true);
                Note_Panel_Object.SharedInstance.modal.IsEnable = true;
                LockInputManager.SharedInstance.IsLock = true;
                TabSpriteSet((int)NoteTimelineType.GreetingTimeline);
                Note_RequestHelper.SharedInstance.timelineRequestFrom = 0;
                Note_RequestHelper.SharedInstance.reloadFlag = true;
                Note_RequestHelper.SharedInstance.RequestGreetingTimeline(RequestTimelineDone);
            }
        }
    }
}
