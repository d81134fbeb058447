/*
 * Shows who agreed with a note as a grid of list items under a count header, with buttons to close
 * the view or fade to the top scene. The caller's optional own entry goes first, and throughFlag
 * leaves the current user out of the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Data;
using Common;
using Faith.GameObjectExtensions;

namespace Note
{
	public class View_Note_Agree : ViewBase
	{
		/* Object----------------------------------*/
		UIGrid grid;

		/* Method----------------------------------*/

		/* プレハブ当て込み用 */
		// セット初期化
		public void Init(AgreeUserData[] list, AgreeUserData myData = null, bool throughFlag = false)
		{
			EventDelegate.Add(GetScript<UIButton>("BackButton").onClick, OnClickBack);
			EventDelegate.Add(GetScript<UIButton>("ExitButton").onClick, OnClickExit);

			grid = GetScript<UIGrid>("AgreeGrid");

			// The count matches the rows built: three users plus myData gives 4, while three users
			// with throughFlag gives 2.
			GetScript<UILabel>("HeaderLabel").text = (list.Length + (myData == null ? 0:1) - (throughFlag ? 1:0)).ToString() + "人が共感しています";

			ListItemSet(list, myData, throughFlag);
		}

		private void ListItemSet(AgreeUserData[] list, AgreeUserData myData, bool throughFlag)
		{
			List<ListItem_Note_Agree> agreeList = new List<ListItem_Note_Agree>();

			if(myData != null)
			{
				agreeList.Add(MakeListItem());
				agreeList[0].Init(myData);
			}

			int index = agreeList.Count;
			int indexThrowX = 0;
			for(int i = index; i < list.Length + index; i++)
			{
				Debug.Log("i:"+i+",x:"+indexThrowX+",through:"+(throughFlag && list[i-index].user_id == StaticManager.userID));
				if(throughFlag && list[i-index].user_id == StaticManager.userID)
				{
					indexThrowX = 1;
					continue;
				}
				agreeList.Add(MakeListItem());
				// After a skip, indexThrowX shifts the target index back by one so it still points
				// at the item just added; with no myData and the user at list[1], list[2] lands in
				// agreeList[1].
				agreeList[i-indexThrowX].Init(list[i-index]);
			}
		}

		private ListItem_Note_Agree MakeListItem()
		{
			string path = "Prefabs/Note/ListItem_Note_Agree";
			GameObject obj = Instantiate(Resources.Load(path), grid.transform) as GameObject;
			return obj.GetOrAddComponent<ListItem_Note_Agree>();
		}

		#region 遷移ボタン
		private void OnClickBack(){
			Destroy(gameObject);
		}
		
		private void OnClickExit(){
            Note_RequestHelper.SharedInstance.StopAllCoroutines();
			SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() => { CLifeSceneManager.LoadTopScene(); });
		}
		#endregion
	}
}
