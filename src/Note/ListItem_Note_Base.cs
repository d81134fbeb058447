/*
 * The shared base for note list rows. Each Init* method looks up a different set of named child
 * widgets and stores them in the public properties, so a subclass calls the variant that matches
 * its prefab before it reads them. WriteCommon then fills the common note fields from a NoteData.
 * The OnClick* helpers instantiate popup or input prefabs under Note_Panel_Object's panels and
 * pass on the caller's update and delete callbacks. The row also acts as a scroll list item,
 * reports its height from noteFrame, and can resize a greeting note's frame around its latest
 * comment.
 */
using UnityEngine;
using System;

namespace Note
{
	public class ListItem_Note_Base : ViewBase, ScrollListItem.IScrollListItem
	{
		/// <summary>
		/// A reload callback that RequestNoteDetailDone passes to the detail view; it is null there
		/// unless something assigns it first.
		/// </summary>
		public Action<Data.BaseReceive, bool> tlReload;
		static Action arf;

		public GameObject ListItemGameObject
		{
			get
			{
				return gameObject;
			}
		}
		/// <summary>
		/// noteFrame is assigned only in InitCommon, so row types set up without InitCommon need to
		/// override this height.
		/// </summary>
		public virtual int ListItemHeight 
		{
			get{
				return noteFrame.height;
			}
		}

		/// <summary>
		/// This is the UISprite on the row's own object, not on a child; its height drives
		/// ListItemHeight and GreetingNoteFrameReset.
		/// </summary>
		public UIWidget noteFrame {get; private set;}
		public UIButton avatarButton {get; private set;}
		public UILabel nameLabel {get; private set;}
		public UILabel categoryLabel {get; private set;}
		public UILabel accessTypeLabel {get; private set;}
		public UILabel dateLabel {get; private set;}
		public UISprite friendIconSprite {get; private set;}
		public UI2DSprite imageSprite {get; private set;}
		public UILabel descriptionLabel {get; private set;}
		public UIButton readAllButton {get; private set;}
		public UILabel readAllLabel {get; private set;}
		public UISprite newIconSprite {get; private set;}
		public UIButton menuButton {get; private set;}
		public UISprite updateIconSprite {get; private set;}
		public UIButton agreeButton {get; private set;}
		public UIButton commentButton {get; private set;}
		public UILabel agreeCountLabel {get; private set;}
		public UILabel commentCountLabel {get; private set;}
		public UISprite agreeNewIconSprite {get; private set;}
		public UISprite commentNewIconSprite {get; private set;}
		public bool agreeFlag { get; private set; }
		public UILabel counterPartNameLabel {get; private set;}
		public UISprite greetingBalloon {get; private set;}
		public ListItem_Note_Comment latestComment { get; set;}

		public UIInput birthdayInput {get; private set;}

		public UILabel commentLabel { get; private set;}
		public UIButton replyButton { get; private set;}
		public UISprite commentBalloon {get; private set;}
		
		/// <summary>
		/// The Init overloads are empty hooks; each subclass overrides the one that matches its
		/// data, and calling one that is not overridden does nothing.
		/// </summary>
		public virtual void Init(Data.NoteData data, bool newBirthdayFlag, Action<Data.BaseReceive, bool> didUpdate){}
		public virtual void Init(Data.NoteData data, bool newBirthdayFlag, Action<Data.BaseReceive> didLoad){}

		public virtual void Init(Data.NoteData data, Action<Data.BaseReceive, bool> didUpdate, Action<Data.BaseReceive, bool> didDelete, Bar_Detail_Agree bar_agree, EventDelegate detailAgreeSelf, ListItem_Note_Base target_Note = null){}
		
		public virtual void Init(Data.HistoryData data, Action<Data.BaseReceive, bool> didDelete){}
		public virtual void Init(NotePostData data, Sprite image = null){}
		public virtual void Init(CommentPostData data){}
		public virtual void Init(Data.CommentData data){}
		
		/// <summary>
		/// A full timeline note uses the common widgets plus the category, access type, image,
		/// read-all, agree, comment, menu and update controls.
		/// </summary>
		protected void InitNormalNote(){
			InitCommon ();

			categoryLabel = GetScript<UILabel>("CategoryLabel");
			accessTypeLabel = GetScript<UILabel>("AccessTypeLabel");
			imageSprite = GetScript<UI2DSprite>("ImageSprite");
			readAllLabel = GetScript<UILabel>("ReadAll");
			readAllButton = GetScript<UIButton>("ReadAll");
			agreeButton = GetScript<UIButton>("AgreeIcon");
			agreeCountLabel = GetScript<UILabel>("AgreeLabel");
			agreeNewIconSprite = GetScript<UISprite>("NewAgreeIcon");
			commentButton = GetScript<UIButton>("CommentIcon");
			commentCountLabel = GetScript<UILabel>("CommentLabel");
			commentNewIconSprite = GetScript<UISprite>("NewCommentIcon");
			menuButton = GetScript<UIButton>("MenuIcon");
			updateIconSprite = GetScript<UISprite>("UpdateIcon");
		}

		protected void InitNormalDetail(){
			InitCommon();

			categoryLabel = GetScript<UILabel>("CategoryLabel");
			accessTypeLabel = GetScript<UILabel>("AccessTypeLabel");
			imageSprite = GetScript<UI2DSprite>("ImageSprite");
			readAllLabel = GetScript<UILabel>("ReadAll");
			readAllButton = GetScript<UIButton>("ReadAll");
			// The detail view shows the whole text, so the read-all button is looked up and then
			// hidden at once.
			readAllButton.gameObject.SetActive(false);
			agreeButton = GetScript<UIButton>("AgreeIcon");
			agreeCountLabel = GetScript<UILabel>("AgreeLabel");
			agreeNewIconSprite = GetScript<UISprite>("NewAgreeIcon");
			commentButton = GetScript<UIButton>("CommentIcon");
			commentCountLabel = GetScript<UILabel>("CommentLabel");
			commentNewIconSprite = GetScript<UISprite>("NewCommentIcon");
			menuButton = GetScript<UIButton>("MenuIcon");
			updateIconSprite = GetScript<UISprite>("UpdateIcon");
		}

		//Preview
		protected void InitNormalPreview(){
			// Previews skip the read-all, agree, comment and menu controls, so those properties
			// stay unset.
			InitCommon ();
			categoryLabel = GetScript<UILabel>("CategoryLabel");
			accessTypeLabel = GetScript<UILabel>("AccessTypeLabel");
			imageSprite = GetScript<UI2DSprite>("ImageSprite");
			updateIconSprite = GetScript<UISprite>("UpdateIcon");
		}

		/// <summary>
		/// Greeting notes have no category, image or agree controls but add the counterpart name
		/// and the balloon.
		/// </summary>
		protected void InitGreetingNote(){
			InitCommon ();
			menuButton = GetScript<UIButton>("MenuIcon");
			updateIconSprite = GetScript<UISprite>("UpdateIcon");
			commentButton = GetScript<UIButton>("CommentIcon");
			commentCountLabel = GetScript<UILabel>("CommentLabel");
			counterPartNameLabel = GetScript<UILabel>("CounterPartNameLabel");
			greetingBalloon = GetScript<UISprite>("GreetingBalloon");
			commentNewIconSprite = GetScript<UISprite>("NewCommentIcon");
		}

		//Preview
		protected void InitGreetingPreview()
		{
			InitCommon ();
			updateIconSprite = GetScript<UISprite>("UpdateIcon");
			counterPartNameLabel = GetScript<UILabel>("CounterPartNameLabel");
			greetingBalloon = GetScript<UISprite>("GreetingBalloon");
		}

		/// <summary>
		/// This variant adds the birthday input but sets no comment label, so WriteCommon, which
		/// reads commentCountLabel, cannot follow it.
		/// </summary>
		protected void InitNewBirthdayNote(){
			InitCommon ();
			categoryLabel = GetScript<UILabel>("CategoryLabel");
			updateIconSprite = GetScript<UISprite>("UpdateIcon");
			birthdayInput = GetScript<UIInput>("BirthdayInput");
		}
		
		protected void InitBirthdayNote(){
			InitCommon ();
			commentCountLabel = GetScript<UILabel>("CommentLabel");
			commentNewIconSprite = GetScript<UISprite>("NewCommentIcon");
			commentButton = GetScript<UIButton>("CommentIcon");
			categoryLabel = GetScript<UILabel>("CategoryLabel");
			updateIconSprite = GetScript<UISprite>("UpdateIcon");
		}

		protected void InitNotice(){
			avatarButton = GetScript<UIButton>("AvatarButton");
			dateLabel = GetScript<UILabel>("DateLabel");
			nameLabel = GetScript<UILabel>("NameLabel");
			descriptionLabel = GetScript<UILabel>("DescriptionLabel");
			// Notice rows store the child named VisitButton in commentButton.
			commentButton = GetScript<UIButton>("VisitButton");
			newIconSprite = GetScript<UISprite>("NewColorSprite");
		}

		/// <summary>
		/// Comment rows use child names with the Comment prefix and skip InitCommon, so noteFrame
		/// stays unset.
		/// </summary>
		protected void InitComment(){
			avatarButton = GetScript<UIButton>("CommentAvatarButton");
			nameLabel = GetScript<UILabel>("CommentNameLabel");
			commentLabel = GetScript<UILabel>("CommentLabel");
			dateLabel = GetScript<UILabel>("CommentDateLabel");
			replyButton = GetScript<UIButton>("ReplyButton");
			menuButton = GetScript<UIButton>("CommentMenuButton");
			newIconSprite = GetScript<UISprite>("ThisNewIcon");
			friendIconSprite = GetScript<UISprite>("CommentFriendIcon");
			commentBalloon = GetScript<UISprite>("CommentBalloon");
		}

		protected void InitCommentPreview(){
			avatarButton = GetScript<UIButton>("CommentAvatarButton");
			nameLabel = GetScript<UILabel>("CommentNameLabel");
			commentLabel = GetScript<UILabel>("CommentLabel");
			dateLabel = GetScript<UILabel>("CommentDateLabel");
			replyButton = GetScript<UIButton>("ReplyButton");
			menuButton = GetScript<UIButton>("CommentMenuButton");
			newIconSprite = GetScript<UISprite>("ThisNewIcon");
			friendIconSprite = GetScript<UISprite>("CommentFriendIcon");
			commentBalloon = GetScript<UISprite>("CommentBalloon");
		}

		/// <summary>
		/// Sets only the avatar, name and date that ListItem_Note_Agree fills.
		/// </summary>
		protected void InitAgree(){
			avatarButton = GetScript<UIButton>("AvatarButton");
			nameLabel = GetScript<UILabel>("NameLabel");
			dateLabel = GetScript<UILabel>("DateLabel");
		}

		protected void InitOtherPosting(){
			avatarButton = GetScript<UIButton>("AvatarButton");
			descriptionLabel = GetScript<UILabel>("Let'sPost");
		}
		
		void InitCommon(){
			newIconSprite = GetScript<UISprite>("NoteNewIcon");
			// This uses GetComponent rather than GetScript because the frame is the sprite on the
			// row object itself.
			noteFrame = GetComponent<UISprite>();
			friendIconSprite = GetScript<UISprite>("FriendIcon");
			avatarButton = GetScript<UIButton>("AvatarButton");
			nameLabel = GetScript<UILabel>("NameLabel");
			dateLabel = GetScript<UILabel>("DateLabel");
			descriptionLabel = GetScript<UILabel>("DescriptionLabel");
		}

		/// <summary>
		/// Needs one of InitNormalNote, InitNormalDetail, InitGreetingNote or InitBirthdayNote to
		/// have run first, since only these set every widget read here. For example, a
		/// comment_count of 3 puts 3 in brackets after the comment label text.
		/// </summary>
		protected void WriteCommon(Data.NoteData data){
			nameLabel.text = data.user_data.name;
			dateLabel.text = TimeStamp.TimeStampSet(data.created);
			descriptionLabel.text = data.note_description;
			commentCountLabel.text = "コメント(" + data.comment_count.ToString() + ")";
			// When both comment_count and comment_flag equal NoteDefine.FALSE, a dash replaces the
			// number.
			if (data.comment_count == NoteDefine.FALSE && data.comment_flag == NoteDefine.FALSE) {
				commentCountLabel.text = "コメント(-)";
			}
			friendIconSprite.gameObject.SetActive(data.user_data.friend_flag==NoteDefine.TRUE);
			// The update icon shows only when the note was modified after it was created.
			updateIconSprite.gameObject.SetActive(data.modified > data.created);
			newIconSprite.gameObject.SetActive(data.new_flag == NoteDefine.TRUE);
			//コメントNEWフラグ
			//自分のノートと、フレンドのノート 
			if (data.user_data.self_flag == NoteDefine.TRUE || data.user_data.friend_flag == NoteDefine.TRUE) {
				//コメントNEWフラグ
				commentNewIconSprite.gameObject.SetActive (data.new_comment_count != 0);
			} else {
				// Notes that are neither the user's own nor a friend's never show the new-comment
				// marker, whatever new_comment_count holds.
				commentNewIconSprite.gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// Serves as the completion callback for the avatar downloads that subclasses start; it
		/// needs avatarButton to have been set by an Init* method.
		/// </summary>
		public void SetAvatarSprite(Sprite sprite){
			avatarButton.normalSprite2D = sprite;
		}

		public void SetImageSprite(Sprite sprite){
			imageSprite.sprite2D = sprite;
		}

		/// <summary>
		/// Only stores the flag; nothing in this class updates a widget from it.
		/// </summary>
		public void SetAgreeFlag(bool agree)
		{
			agreeFlag = agree;
		}

		/// <summary>
		/// Acts only when greetingFlag is true. If there is a latest comment, it is moved below the
		/// description and the frame grows to enclose it; otherwise the frame height follows the
		/// description alone. In both cases the shared timeline table is repositioned so the rows
		/// after this one move.
		/// </summary>
		public void GreetingNoteFrameReset(bool greetingFlag){
			if (greetingFlag) {
				if(latestComment != null)
				{
					// For example, a description 100 high at local y -50 gives _y = 100 + 50 + 61
					// = 211, so the comment sits at y -211; with a comment widget 80 high the
					// frame becomes 80 + 211 + 140 = 431.
					float _y = descriptionLabel.height - descriptionLabel.transform.localPosition.y + 61;
					latestComment.transform.localPosition = Vector3.down * _y;
					noteFrame.height = latestComment.GetComponent<UIWidget>().height
						- (int)latestComment.transform.localPosition.y + 140;
					// The bottom anchor is then tied to the comment label at an offset of -196,
					// and the anchors are recalculated so the frame follows the label from now on.
					noteFrame.bottomAnchor.Set(latestComment.commentLabel.transform, 0, -196);
					noteFrame.ResetAndUpdateAnchors();
				}
				else
				{
						// With the same description, 100 high at y -50, the frame height is 100 +
						// 50 + 196 = 346.
						noteFrame.height = descriptionLabel.height - (int)descriptionLabel.transform.localPosition.y + 196;
				}
				Note_Panel_Object.SharedInstance.timelineTable.Reposition();
			}
			
		}

		//通報
		protected void OnClickReportNote(Data.NoteData data){
			// Opens the report popup under the shared popup panel, passing the note author's id
			// and the note's type and id.
			GameObject attentionPanelClone = (GameObject)Instantiate(Resources.Load("Prefabs/Note/View_Note_Popup_Report"), Note_Panel_Object.SharedInstance.popupPanel.transform);
			var script = attentionPanelClone.GetComponent<View_Note_Popup_Report>();
			script.Init(data.user_data.user_id, data.note_type, data.note_id);
		}

		//通報コメント
		protected void OnClickReportComment(uint user_id, uint note_type, uint note_id, uint comment_id){
			// Opens the same popup as OnClickReportNote, with the comment id added.
			GameObject attentionPanelClone = (GameObject)Instantiate(Resources.Load("Prefabs/Note/View_Note_Popup_Report"), Note_Panel_Object.SharedInstance.popupPanel.transform);
			var script = attentionPanelClone.GetComponent<View_Note_Popup_Report>();
			script.Init(user_id, note_type, note_id, comment_id);
		}

		//コメント編集
		protected void OnClickEditComment(Data.NoteData noteData, Data.CommentData commentData, Action<Data.BaseReceive, bool> didUpdate
		                                  , Action<Data.BaseReceive, bool> didDelete)
		{
			// GetOrAddComponent makes sure the edit script is present on the new instance before
			// Init is called on it.
			string path = "Prefabs/Note/View_Note_Popup_CommentEdit";
			GameObject editPanelObj = (GameObject)Instantiate(Resources.Load(path), Note_Panel_Object.SharedInstance.popupPanel.transform);
			editPanelObj.GetOrAddComponent<View_Note_Popup_CommentEdit>().Init(noteData, commentData, didUpdate, didDelete);
		}

		//アバターSprite押下
		protected void OnClickAvatar(uint id){
			Debug.Log("IsLock:true");
			// Input stays locked until the profile popup raises ProfileShowComp, whose handler
			// unlocks it.
			LockInputManager.SharedInstance.IsLock = true;
			Profile.ProfileAvatar profAvatar = Profile.ProfileAvatar.Show(id, 50, -4);
			profAvatar.transform.parent = Note_Panel_Object.SharedInstance.popupPanel.transform;
			profAvatar.ProfileShowComp += (() => {
				Debug.Log("IsLock:false");
				LockInputManager.SharedInstance.IsLock = false;
			});
		}

		//編集
		protected void OnClickEditNote(Data.NoteData data, Action<Data.BaseReceive, bool> didUpdate,
		                               Action<Data.BaseReceive, bool> didDelete){
			// The current image goes to the editor only when the note has an attached image URL;
			// otherwise null is passed.
			Sprite _sprite = data.attached_image_url != string.Empty ? imageSprite.sprite2D : null;

			string path = "Prefabs/Note/View_Note_Input";
			GameObject inputObj = (GameObject)Instantiate(Resources.Load(path), Note_Panel_Object.SharedInstance.topPanel.transform);
			// The label text is copied back into the data first, so the editor starts from what
			// the row shows.
			data.note_description = descriptionLabel.text;
			// Only note types 1 and 4 get an init call on the input panel, as a normal update and
			// a greeting update.
			switch(data.note_type){
			case 1:
				inputObj.GetOrAddComponent<View_Note_Input>().InitNormalUpdate(didUpdate, didDelete, data, _sprite);
				break;
			case 4:
				inputObj.GetOrAddComponent<View_Note_Input>().InitGreetingUpdate(didUpdate, didDelete, data);
				break;
			case 3:
				break;
			}
		}

		//最新のコメントを編集
		protected void OnClickEditLatestComment(Data.NoteData data, Action<Data.BaseReceive, bool> didUpdate
		                                        , Action<Data.BaseReceive, bool> didDelete)
		{
			// Unlike OnClickEditComment, this passes only the note data and no CommentData to the
			// edit popup's Init.
			string path = "Prefabs/Note/View_Note_Popup_CommentEdit";
			GameObject editPanelObj = (GameObject)Instantiate(Resources.Load(path), Note_Panel_Object.SharedInstance.popupPanel.transform);
			editPanelObj.GetOrAddComponent<View_Note_Popup_CommentEdit>().Init(data, didUpdate, didDelete);
		}
		
		/// <summary>
		/// Opens the input panel in comment mode, passing the note, the parent comment and didAdd
		/// to InitCommentInput.
		/// </summary>
		protected void OnClickReply(Data.NoteData data, Data.CommentData parent, Action<Data.BaseReceive> didAdd){
			string path = "Prefabs/Note/View_Note_Input";
			var script = ((GameObject)Instantiate(Resources.Load(path), Note_Panel_Object.SharedInstance.topPanel.transform))
				.GetOrAddComponent<View_Note_Input>();
			script.InitCommentInput(didAdd, data, parent);
		}

		//内容を見る
		protected void RequestNoteDetailDone(Data.NoteGetReceive res)
		{
			// The result is cast to long before it is compared with the success status; any other
			// result shows the server's message instead.
			if((long)res.result == Common.StaticManager.WWW_STATUS_SUCCESS)
			{
				string path = "Prefabs/Note/View_Note_Detail";
				var script = ((GameObject)Instantiate(Resources.Load(path), Note_Panel_Object.SharedInstance.topPanel.transform))
					.GetOrAddComponent<View_Note_Detail>();
				// This row is the last argument, along with tlReload, so the detail view gets the
				// row that opened it.
				script.Init(res.note_data, res.comment_list, res.agree_user_list, tlReload, this);
			}
			else
			{
				Note_Panel_Object.SharedInstance.PopupMessage(res.message);
			}
		}
	}
}
