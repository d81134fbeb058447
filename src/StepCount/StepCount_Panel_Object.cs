/*
 * Holds the step-count screen's shared instance and an input-blocking modal. The history, graph
 * and event views switch that modal on while a request is pending. Two error popups are parented
 * under this view. Init must run before those views touch SharedInstance.modal.
 */
using Common;
using UnityEngine;

namespace StepCount
{
    /// <summary>
    /// 歩数計のビューをつかさどるためのシングルトン.
    /// </summary>
    public class StepCount_Panel_Object : ViewBase
    {

        public static StepCount_Panel_Object SharedInstance { get; private set; }

        public View_PanelModal modal { get; private set; }

        /// <summary>
        /// モーダルを作成.
        /// </summary>
        public void Init()
        {
            // A second Init only logs; the newer instance still replaces SharedInstance.
            if (SharedInstance != null)
            {
                Debug.LogError("[StepCount_Panel_Object] シングルトンです");
            }

            // SharedInstanceの代入
            SharedInstance = this;

            // モーダルの作成
            modal = View_PanelModal.Create();
            // Depth 50 draws the modal above panels with lower depth; it starts hidden.
            modal.GetComponent<UIPanel>().depth = 50;
            modal.IsEnable = false;
        }
        public void ErrorPopup(uint result,string message)
        {
            Debug.LogError("[StepCount_Panel_Object] Result:" + result + " ,Message:" + message);
            var pop = Popup.Show(message, PopupType.OK);
            // Parenting and then resetting scale and position keeps the popup centered at normal
            // size inside this view.
            pop.transform.parent = transform;
            pop.transform.localScale = Vector3.one;
            pop.transform.localPosition = Vector3.zero;
        }

        public void ErrorPopupToTitle(uint result, string message)
        {
            Debug.LogError("[StepCount_Panel_Object](ToTitle) Result:" + result + " ,Message:" + message);
            // The caller's message goes only to the log; the user always sees this fixed text and
            // returns to the Title scene on OK.
            var pop = Popup.Show("エラーが発生しました。\nタイトルに戻ります。", PopupType.OK);
            pop.transform.parent = transform;
            pop.transform.localScale = Vector3.one;
            pop.transform.localPosition = Vector3.zero;
            pop.OnClickOk += () =>
            {
                CLifeSceneManager.LoadScene("Title");
            };
        }
    }
}
