/*
 * On start, hides the currency bar and builds the note screen's top view, loading the Self prefab
 * and component when the scene parameter's user id is zero and the Other pair otherwise.
 */
using UnityEngine;
using Common;
using Data;
using Faith;
using Faith.GameObjectExtensions;

namespace Note
{
    public class Screen_Note : ViewBase
    {
        public void Start()
        {
			Common.Purchase.CurrencyBar.SharedInstance.ViewMode = Common.Purchase.BarViewMode.Hide;

			string selfOrOther = ToNoteSceneParam.data.UserId == 0 ? "Self":"Other";

			var top = GameObjectEx.LoadAndCreateObject("Prefabs/Note/View_Note_Top_"+selfOrOther, Note_Panel_Object.SharedInstance.topPanel.gameObject);
			if(ToNoteSceneParam.data.UserId == 0){
				top.GetOrAddComponent<View_Note_Top_Self>().Init();
			}
			else{
				top.GetOrAddComponent<View_Note_Top_Other>().Init();
			}
        }

    }
}
