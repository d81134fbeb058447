/*
 * Arranges one to four avatar panels on a carousel of fixed slots and rotates them with iTween
 * when a horizontal drag ends. initData picks slot positions (two layouts), scales and depths for
 * the avatar count, prebuilds one iTween argument table per slot and puts panel i in slot i.
 * OnDragEnd, reached from drag events or Dragcontrol, shifts every panel's slot by one, tells the
 * closet which panel reached slot 0 and starts move and scale tweens; each scale tween calls
 * CompleteTween, which sets depth and counts finished panels. The other members read arrays that
 * initData creates, so it must run first.
 */
namespace Closet {
	using UnityEngine;
	using System.Collections;
	using SmileAvatar;

	public class AvatarTweenManager : MonoBehaviour {
		
		public Closet closet;
		
		/// <summary>
		/// Depth per slot index; slot 0 gets 4, the highest, so the panel in front draws over the
		/// others.
		/// </summary>
		private int[] depths = new int[]{4,3,1,2};
		
		/// <summary>
		/// 0 selects the positions layout, any other value selects positions2; read by ChangeMode
		/// and OnDragEnd.
		/// </summary>
		public int positionMode;
		/// <summary>
		/// Slot tables: indexed by slot number, not by panel, and filled by initData for the avatar
		/// count.
		/// </summary>
		private Vector3[] positions;
		private Vector3[] positions2;
		private Vector3[] scales;
		
		/// <summary>
		/// Array index is the panel number; each entry's idx is the slot that panel currently
		/// occupies.
		/// </summary>
		private AvatarTweenObj[] avatarTweenObjs;
		public UIPanel avatarPanel0;
		public UIPanel avatarPanel1;
		public UIPanel avatarPanel2;
		public UIPanel avatarPanel3;
		public SmileAvatarManager smileAvatarManager0;
		public SmileAvatarManager smileAvatarManager1;
		public SmileAvatarManager smileAvatarManager2;
		public SmileAvatarManager smileAvatarManager3;

		/// <summary>
		/// Per-slot iTween argument tables, built once in initData and reused for every rotation.
		/// </summary>
		private Hashtable[] moveToHashArray;
		private Hashtable[] moveToHashArray2;
		private Hashtable[] scaleToHashArray;
		
		/// <summary>
		/// Summed horizontal drag; only its sign is used, to pick the rotation direction.
		/// </summary>
		private float delta;
		/// <summary>
		/// Number of panels whose scale tween has finished; it equals the panel count when no
		/// rotation is running.
		/// </summary>
		private int moveCnt;

		public void initData(int avatarCnt){

			this.positionMode = 0;
			
			switch(avatarCnt){
			case 1:
				// With one avatar every tween array is empty, so the loops below and OnDragEnd
				// touch no panel and panel 0 keeps its scene transform while the other three are
				// hidden.
				moveToHashArray = new Hashtable[]{};
				moveToHashArray2 = new Hashtable[]{};
				scaleToHashArray = new Hashtable[]{};
				avatarTweenObjs = new AvatarTweenObj[]{};
				avatarPanel1.gameObject.SetActive(false);
				avatarPanel2.gameObject.SetActive(false);
				avatarPanel3.gameObject.SetActive(false);
				positions = new Vector3[]{new Vector3(-20f, 7f, 0f)};
				positions2 = new Vector3[]{new Vector3(0f, -140f, 0f)};
				scales = new Vector3[]{new Vector3(1.4f,1.4f,1f)};
				break;
			case 2:
				avatarTweenObjs = new AvatarTweenObj[]{new AvatarTweenObj(avatarPanel0, 0), new AvatarTweenObj(avatarPanel1, 1)};
				moveToHashArray = new Hashtable[]{new Hashtable(), new Hashtable()};
				moveToHashArray2 = new Hashtable[]{new Hashtable(), new Hashtable()};
				scaleToHashArray = new Hashtable[]{new Hashtable(), new Hashtable()};
				positions = new Vector3[]{new Vector3(-20f, 7f, 0f), new Vector3(195f, 58f, 0f)};
				positions2 = new Vector3[]{new Vector3(0f, -140f, 0f), new Vector3(195f, 10, 0f)};
				scales = new Vector3[]{new Vector3(1.4f,1.4f,1f),new Vector3(1.1f,1.1f,1f)};
				break;
			case 3:
				avatarTweenObjs = new AvatarTweenObj[]{new AvatarTweenObj(avatarPanel0, 0), new AvatarTweenObj(avatarPanel1, 1), new AvatarTweenObj(avatarPanel2, 2)};
				moveToHashArray = new Hashtable[]{new Hashtable(), new Hashtable(), new Hashtable()};
				moveToHashArray2 = new Hashtable[]{new Hashtable(), new Hashtable(), new Hashtable()};
				scaleToHashArray = new Hashtable[]{new Hashtable(), new Hashtable(), new Hashtable()};
				positions = new Vector3[]{new Vector3(-20f, 7f, 0f), new Vector3(195f, 105f, 0f), new Vector3(-200f, 105f, 0f)};
				positions2 = new Vector3[]{new Vector3(0f, -140f, 0f), new Vector3(195f, 57, 0f), new Vector3(-200f, 57f, 0f)};
				scales = new Vector3[]{new Vector3(1.4f,1.4f,1f), new Vector3(1.1f,1.1f,1f), new Vector3(1.1f,1.1f,1f)};
				break;
			case 4:
				avatarTweenObjs = new AvatarTweenObj[]{new AvatarTweenObj(avatarPanel0, 0), new AvatarTweenObj(avatarPanel1, 1), new AvatarTweenObj(avatarPanel2, 2), new AvatarTweenObj(avatarPanel3, 3)};
				moveToHashArray = new Hashtable[]{new Hashtable(), new Hashtable(), new Hashtable(), new Hashtable()};
				moveToHashArray2 = new Hashtable[]{new Hashtable(), new Hashtable(), new Hashtable(), new Hashtable()};
				scaleToHashArray = new Hashtable[]{new Hashtable(), new Hashtable(), new Hashtable(), new Hashtable()};
				positions = new Vector3[]{new Vector3(-20f, 7f, 0f), new Vector3(195f, 58f, 0f), new Vector3(90f, 200f, 0f), new Vector3(-200f, 105f, 0f)};
				positions2 = new Vector3[]{new Vector3(0f, -140f, 0f), new Vector3(195f, 10f, 0f), new Vector3(90f, 200f, 0f), new Vector3(-200f, 57f, 0f)};
				scales = new Vector3[]{new Vector3(1.4f,1.4f,1f), new Vector3(1.1f,1.1f,1f), new Vector3(0.75f,0.75f,1f), new Vector3(1f,1f,1f)};
				break;
			}
			
			// Each table holds one slot's target x and y in local coordinates, moved linearly over
			// 0.5 seconds; z is left unchanged.
			for(int i = 0; i < this.moveToHashArray.Length; i++){
				this.moveToHashArray[i].Add("x", this.positions[i].x);
				this.moveToHashArray[i].Add("y", this.positions[i].y);
				this.moveToHashArray[i].Add("time", 0.5f);
				this.moveToHashArray[i].Add("islocal", true);
				this.moveToHashArray[i].Add("easetype",iTween.EaseType.linear);
			}
			for(int i = 0; i < this.moveToHashArray2.Length; i++){
				this.moveToHashArray2[i].Add("x", this.positions2[i].x);
				this.moveToHashArray2[i].Add("y", this.positions2[i].y);
				this.moveToHashArray2[i].Add("time", 0.5f);
				this.moveToHashArray2[i].Add("islocal", true);
				this.moveToHashArray2[i].Add("easetype",iTween.EaseType.linear);
			}
			// The scale tables also call CompleteTween on this object, passing the slot index i as
			// its argument.
			for(int i = 0; i < this.scaleToHashArray.Length; i++){
				this.scaleToHashArray[i].Add("x", this.scales[i].x);
				this.scaleToHashArray[i].Add("y", this.scales[i].y);
				this.scaleToHashArray[i].Add("time", 0.5f);
				this.scaleToHashArray[i].Add("islocal", true);
				this.scaleToHashArray[i].Add("oncompletetarget", this.gameObject);
				this.scaleToHashArray[i].Add("oncomplete", "CompleteTween");
				this.scaleToHashArray[i].Add("oncompleteparams", i);
			}
			// Panel i starts in slot i with that slot's position, scale and depth.
			for(int i = 0; i < avatarTweenObjs.Length; i++){
				avatarTweenObjs[i].uiPanel.transform.localPosition = positions[i];
				avatarTweenObjs[i].uiPanel.transform.localScale = scales[i];
				avatarTweenObjs[i].uiPanel.depth = depths[i];
			}
			
			// Marks the carousel as idle so the first drag is accepted.
			moveCnt = avatarTweenObjs.Length;
		}
		
		/// <summary>
		/// Returns true when every panel has finished its last tween, that is, when no rotation is
		/// in progress.
		/// </summary>
		public bool CheckMoving(){
			if(moveCnt == avatarTweenObjs.Length){
				return true;
			}else{
				return false;
			}
		}
		
		/// <summary>
		/// Moves each panel straight to its current slot in the chosen layout without a tween and
		/// resets its scale.
		/// </summary>
		public void ChangeMode(int m){
			this.positionMode = m;
			
			for(int i = 0; i < avatarTweenObjs.Length; i++){
				if(positionMode == 0){
					avatarTweenObjs[i].uiPanel.transform.localPosition = positions[avatarTweenObjs[i].idx];
				}else{
					avatarTweenObjs[i].uiPanel.transform.localPosition = positions2[avatarTweenObjs[i].idx];
				}
				avatarTweenObjs[i].uiPanel.transform.localScale = scales[avatarTweenObjs[i].idx];
			}
		}

		/// <summary>
		/// Adds the delta summed by a BtnAvatar and runs the rotation at once.
		/// </summary>
		public void Dragcontrol(float d){
			delta+=d;

			this.OnDragEnd();
		}

		/// <summary>
		/// NGUI drag events on this object; OnDrag sums the horizontal movement.
		/// </summary>
		void OnDragStart () { 
			this.delta = 0f; 
		}

		void OnDrag (Vector2 d) { 
			this.delta += d.x; 
		}
		
		void OnDragEnd () {
			
			// A drag is acted on only when avatars are displayed, no rotation is running and
			// readyFlag is 0; otherwise it is dropped, since delta is cleared below.
			if(closet.avatarDispEnable && moveCnt == avatarTweenObjs.Length && closet.readyFlag == 0){
				moveCnt=0;
				
				int inout;
				// A positive delta moves every panel one slot up; zero or negative moves it one
				// slot down.
				if(delta > 0){
					inout = 1;
				}else{
					inout = -1;
				}
				// Slots wrap around: with three panels, slot 2 plus 1 gives 3, which becomes 0,
				// and slot 0 minus 1 gives -1, which becomes 2.
				for(int i = 0; i < avatarTweenObjs.Length; i++){
					avatarTweenObjs[i].idx = avatarTweenObjs[i].idx + inout;
					if(avatarTweenObjs[i].idx < 0){
						avatarTweenObjs[i].idx = avatarTweenObjs.Length - 1;
					}else if(avatarTweenObjs[i].idx == avatarTweenObjs.Length){
						avatarTweenObjs[i].idx = 0;
					}
					if(avatarTweenObjs[i].idx == 0){
						//0番目のavatarを選択したらannotatorを切り替え計算
						closet.ChangeCurrentAvatar(i);
					}
				}
				// Targets are picked by the new slot. Every panel gets one scale tween, and so one
				// CompleteTween call, which brings moveCnt back to the panel count.
				for(int i = 0; i < avatarTweenObjs.Length; i++){
					if(positionMode == 0){
						iTween.MoveTo(avatarTweenObjs[i].uiPanel.gameObject, moveToHashArray[avatarTweenObjs[i].idx]);
					}else{
						iTween.MoveTo(avatarTweenObjs[i].uiPanel.gameObject, moveToHashArray2[avatarTweenObjs[i].idx]);
					}
					iTween.ScaleTo(avatarTweenObjs[i].uiPanel.gameObject, scaleToHashArray[avatarTweenObjs[i].idx]);
				}
				
			}
			// Cleared whether or not a rotation started.
			this.delta = 0f;
		}
		
		/// <summary>
		/// idx is the slot number passed from the scale table and is used as a panel index; because
		/// the slots form a permutation of the panel numbers, once all n callbacks have run each
		/// panel has had its depth set to its slot's depth once.
		/// </summary>
		void CompleteTween(int idx){
			avatarTweenObjs[idx].uiPanel.depth = depths[avatarTweenObjs[idx].idx];
			if(idx == closet.currentAvatarIdx){
				//一番上のavatar表示時のみ名前も表示
				closet.ShowName();
			}
			moveCnt++;
		}
		
		/// <summary>
		/// Enabling shows every panel; disabling hides every panel except panel i.
		/// </summary>
		public void PanelEnabled(bool enabled, int i){
			for(int j=0;j<avatarTweenObjs.Length;j++){
				if(!enabled && i == j) continue;
				avatarTweenObjs[j].uiPanel.gameObject.SetActive(enabled);
			}
		}
	}
	
	/// <summary>
	/// Pairs a panel with its slot; defIdx keeps the slot given at construction, while idx changes
	/// with each rotation.
	/// </summary>
	public class AvatarTweenObj{
		public AvatarTweenObj(UIPanel p, int i){
			this.uiPanel = p;
			this.defIdx = this.idx = i;
		}
		public UIPanel uiPanel;
		public int defIdx;
		public int idx;
	}
}
