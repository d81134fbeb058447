/*
 * Stand-in for the inspector data of the Profile and Report prefabs, which are not part of the
 * source: the button and row arrays they fill (hobby sprites and check boxes, the age, job and
 * blood-type pickers, the report reasons), the fades' On Finished and the inputs' On Change
 * calls, and the robot's buttons that start hidden. Button On Click wiring is left to the Player's `call` and `tap` commands, except the
 * report reasons, whose click hands the row itself to the popup.
 */
using System.Linq;
using Profile;
using Report;
using UnityEngine;

namespace Player
{
	public class ProfilePrefabData : MonoBehaviour
	{
		void Awake()
		{
			var avatar = Own<ProfileAvatar>();
			if (avatar != null)
			{
				avatar.profileEdit = Drop(avatar.profileEdit);
				avatar.hobbyList = Children<UISprite>(avatar.widgetHobby.transform, "Hobby", 10);
				EventDelegate.Set(avatar.tweenAlphaFade.onFinished, avatar.OnFinishedFade);
			}
			var robo = Own<ProfileRobo>();
			if (robo != null)
			{
				robo.profileEdit = Drop(robo.profileEdit);
				EventDelegate.Set(robo.tweenAlphaFade.onFinished, robo.OnFinishedFade);
				// shown by the robot's answer: the edit buttons to its owner, the report button to others
				foreach (GameObject button in new[] { robo.btnEditName, robo.btnEditTweet, robo.btnEditIntroDuction, robo.btnSqueal })
				{
					button.SetActive(false);
				}
			}
			var edit = Own<ProfileEdit>();
			if (edit != null)
			{
				edit.profileAvatar = Drop(edit.profileAvatar);
				// the inputs show their text in the labels the saves read
				edit.uiInputName.label = edit.labelName;
				edit.uiInputTweet.label = edit.labelTweet;
				edit.uiInputIntroduction.label = edit.labelIntroduction;
				EventDelegate.Set(edit.uiInputName.onChange, edit.ChangeNameCnt);
				EventDelegate.Set(edit.uiInputTweet.onChange, edit.ChangeTweetCnt);
				EventDelegate.Set(edit.uiInputIntroduction.onChange, edit.ChangeIntroductionCnt);
				EventDelegate.Set(edit.roboNameInput.onChange, edit.ChangeRoboNameCnt);
				EventDelegate.Set(edit.editRoboIntroductionInput.onChange, edit.ChangeRoboIntroductionCnt);
				EventDelegate.Set(edit.uiInputFriendApply.onChange, edit.ChangeFriendApplyCnt);
				edit.btnHobbyList = Children<UIButton>(edit.editDisp.transform, "CheckBox", 10);
				edit.profileAgeManager.typeButtonList = Children<UIButton>(edit.profileAgeManager.transform, "Type", 3);
				edit.profileJobManager.typeButtonList = Children<UIButton>(edit.profileJobManager.transform, "Type", 7);
				edit.profileBloodTypeManager.typeButtonList = Children<UIButton>(edit.profileBloodTypeManager.transform, "Type", 5);
				EventDelegate.Set(edit.profileAgeManager.tweenAlpha.onFinished, edit.profileAgeManager.OnfinishFade);
				EventDelegate.Set(edit.profileJobManager.tweenAlpha.onFinished, edit.profileJobManager.OnfinishFade);
				EventDelegate.Set(edit.profileBloodTypeManager.tweenAlpha.onFinished, edit.profileBloodTypeManager.OnfinishFade);
				EventDelegate.Set(edit.tweenAlphaModal.onFinished, edit.OnFinishedModal);
				EventDelegate.Set(edit.tweenAlphaBirth.onFinished, edit.OnFinishedBirth);
				EventDelegate.Set(edit.tweenAlphaFriendOpen.onFinished, edit.OnFinishedFriendOpen);
			}
			var report = Own<ReportPopup>();
			if (report != null)
			{
				report.reasonScript = Children<ReasonScript>(report.reasonGrid.transform, "Reason", 8);
				foreach (ReasonScript row in report.reasonScript)
				{
					row.reasonLabel = new GameObject("Label").AddComponent<UILabel>();
					row.reasonLabel.transform.SetParent(row.transform, false);
					var click = new EventDelegate(report, "UIButton_OnClickSetReason");
					click.parameters[0].obj = row;
					row.gameObject.AddComponent<UIButton>().onClick.Add(click);
				}
				EventDelegate.Set(report.fadeSprite.GetComponent<TweenAlpha>().onFinished, report.OnFinishedFade);
				EventDelegate.Set(report.menuFadeSprite.GetComponent<TweenAlpha>().onFinished, report.MenuOnFinishFade);
			}
		}

		// GetComponent on a placeholder would make the component; only look at what the prefab holds.
		T Own<T>() where T : Component
		{
			return GetComponents<Component>().OfType<T>().FirstOrDefault();
		}

		// The other popup is joined at run time (Show sets it); the placeholder made one of its own.
		T Drop<T>(T placeholder) where T : Component
		{
			if (placeholder == null || placeholder.transform.parent != transform) return placeholder;
			placeholder.gameObject.SetActive(false);
			Destroy(placeholder.gameObject);
			return null;
		}

		static T[] Children<T>(Transform parent, string name, int count) where T : Component
		{
			var list = new T[count];
			for (int i = 0; i < count; i++)
			{
				var child = new GameObject(name + i);
				child.transform.SetParent(parent, false);
				list[i] = child.AddComponent<T>();
			}
			return list;
		}
	}
}
