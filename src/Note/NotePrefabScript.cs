/*
 * Renders one note card, either in the timeline or as the detail view, by filling NGUI widgets
 * from note, notice-history, birthday-friend or unsent-preview data. It forwards the card's button
 * clicks to the NoteControlScript held in nCS, which makes the requests. Each public Write* entry
 * first stores its data and nCS. A per-type writer then places the widgets for an own or someone
 * else's note. WriteBase fills the shared fields, and when detailFlag is set, the controller's
 * shared column grid and pooled comment rows are filled from commentList. Click handlers in
 * timeline mode first record this card in nCS.savedTimelineNote, so the controller can tell which
 * card started the action.
 */
using UnityEngine;

namespace Note
{
/// <summary>
/// Derives from ViewBase, which supplies the GetScript lookup used to find the omikuji result view
/// by name.
/// </summary>
public class NotePrefabScript : ViewBase
{
	/// <summary>
	/// Controller that owns the input forms, the column grid and the comment row pool; every Write*
	/// entry sets it, and every click handler dereferences it.
	/// </summary>
	public NoteControlScript nCS;
	/// <summary>
	/// Shows the single latest comment on a direct note in timeline mode; detail mode hides it.
	/// </summary>
	public CommentPrefabScript directLatestCPS;

	public Data.NoteData noteData;
	public Data.HistoryData historyData;
	/// <summary>
	/// Not assigned in this class, so it must be filled before a detail write: SetComments and the
	/// hard-limit branches read its Length and index nCS.commentList with the same indexes.
	/// </summary>
	public Data.CommentData[] commentList;

	public UISprite noteFrame;
	public GameObject myNoteBottomFrame;
	public GameObject otherNoteBottomFrame;
	public UIButton avatarButton;
	public UI2DSprite coordinateSprite;
	public UISprite directBaloon;
	public UIButton agreeButton;

	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UILabel readAllLabel;
	public UILabel counterPartNameLabel;
	public UILabel dateLabel;
	public UILabel categoryLabel;	public UILabel accessTypeLabel;
	/// <summary>
	/// The plain agreeCountLabel and agreeNewIcon (and the comment pair on the next lines) are
	/// reassigned by WriteNormalNote to the "my" or "other" variant, so after that they act as
	/// aliases into whichever bottom frame is visible.
	/// </summary>
	public UILabel agreeCountLabel;	public UILabel myAgreeCountLabel;	public UILabel otherAgreeCountLabel;
	public UILabel commentCountLabel;	public UILabel mycommentCountLabel;	public UILabel otherCommentCountLabel;
	public UIInput birthdayInput;

	public GameObject updatedIcon;
	public GameObject menuButton;
	public GameObject friendIcon;
	public GameObject noteNewIcon;
	public GameObject agreeNewIcon;	public GameObject myAgreeNewIcon;	public GameObject otherAgreeNewIcon;
	public GameObject commentNewIcon;	public GameObject myCommentNewIcon;	public GameObject otherCommentNewIcon;

	/// <summary>
	/// Chooses detail layout over timeline layout; it must be set before WriteNoteData, because the
	/// writers and most click handlers branch on it.
	/// </summary>
	public bool detailFlag;
	/// <summary>
	/// Tracks whether the clamped description is currently expanded; ReadAllDescriptionOnClick
	/// flips it.
	/// </summary>
	public bool readAllFlag;
	/// <summary>
	/// When set, the avatar click opens the controller's saved other user instead of the note's
	/// author.
	/// </summary>
	public bool directPostingFlag;
	[SerializeField]Color colorGray;
	[SerializeField]Color colorBlack;
	/// <summary>
	/// Looked up by name on first use in WritePreviewData or WriteNormalNote, then cached.
	/// </summary>
	Omikuji.View_Omikuji_Result omikujiResult;

//--------------------------------------------------------
/// ノート情報書き込み
	public void WriteNoteData(Data.NoteData nD, NoteControlScript nC)
	{
		// Both fields are stored before dispatch because every per-type writer reads noteData and
		// nCS.
		noteData = nD;
		nCS = nC;

		// Only types 1, 3 and 4 are rendered; any other value is logged and leaves the card's
		// widgets as they were.
		switch (noteData.note_type)
		{
		case 1:
			WriteNormalNote();
			break;
		case 3:
			WriteBirthdayNote();
			break;
		case 4:
			WriteDirectNote();
			break;
		default:
			Debug.Log("<color=red>NoteTypeNotMutch</color>");
			break;
		}
	}

	public void WriteHistoryData(Data.HistoryData hD, NoteControlScript nC)
	{
		historyData = hD;
		nCS = nC;
		// A fresh NoteData replaces any earlier one, so handlers that read noteData see no
		// leftover note from a reused card.
		noteData = new Data.NoteData();

		noteData.note_type = 0;//お知らせのAvatarButtonは何もしないのでNoteTypeなし

		dateLabel.text = TimeStamp.NoteNoticeTimeStampSet(historyData.created, historyData.elapsed);
		nameLabel.text = historyData.user_data.name + "さんが";

		// An agree event wins over reply_flag. Otherwise reply_flag 0 gives the comment text and 1
		// the reply text, while note type 4 says it was posted to the message board either way. A
		// reply_flag other than 0 or 1 leaves the previous description text.
		if (historyData.agree_flag == 1)
		{
			descriptionLabel.text = "共感しました。";
		}
		else
		{
			switch (historyData.reply_flag)
			{
			case 0:
				switch (historyData.note_type)
				{
				case 1:
					descriptionLabel.text = "コメントしました。";
					break;
				case 3:
					descriptionLabel.text = "コメントしました。";
					break;
				case 4:
					descriptionLabel.text = "伝言板に投稿しました。";
					break;
				default:
					descriptionLabel.text = "不明です。";
					break;
				}
				break;

			case 1:
				switch (historyData.note_type)
				{
				case 1:
					descriptionLabel.text = "返信しました。";
					break;
				case 3:
					descriptionLabel.text = "返信しました。";
					break;
				case 4:
					descriptionLabel.text = "伝言板に投稿しました。";
					break;
				default:
					descriptionLabel.text = "不明です。";
					break;
				}
				break;
			}
		}

		// new_flag 1 shows the new icon with black labels; any other value hides it and greys the
		// labels.
		if (historyData.new_flag == 1)
		{
			noteNewIcon.SetActive(true);
			SetLabelColor(1);
		}
		else
		{
			noteNewIcon.SetActive(false);
			SetLabelColor(0);//灰色
		}

		// NPC users (npc_flag 1) get a disabled avatar button, so no profile popup opens for them.
		avatarButton.enabled =  historyData.user_data.npc_flag == 1 ? false : true;
	}

	/// <summary>
	/// Only 0 (gray) and 1 (black) change the colours; any other value leaves both labels as they
	/// are.
	/// </summary>
	public void SetLabelColor(int newFlag)
	{
		switch (newFlag)
		{
		case 0:
			nameLabel.color =  colorGray;
			descriptionLabel.color =  colorGray;
			break;
		case 1:
			nameLabel.color = colorBlack;
			descriptionLabel.color =  colorBlack;
			break;
		}
	}

	public void WriteBirthdayData(Data.FriendData fD, NoteControlScript nC)
	{
		// Builds a stand-alone note from friend data; created is set to the current Unix time, so
		// the card is dated now.
		noteData = new Data.NoteData();
		nCS = nC;

		avatarButton.pressed = Color.white;
		Debug.Log("<color=red>NEW BIRTHDAY</color>");
		// Clears text typed on a previous use of this card; SendButtonOnClick reads this field.
		birthdayInput.value = string.Empty;
		noteData.user_data = fD.user_data;
		noteData.note_type = fD.note_type;
		noteData.note_id = fD.note_id;
		noteData.created = TimeStamp.GetUnixTime(System.DateTime.Now);

		// The [rrggbb]…[-] sequences are NGUI colour tags, which give the friend's name a
		// different colour from the surrounding text.
		noteData.note_description = "[383c3c]今日は、[-][eb5f5f]" + noteData.user_data.name +
				"[-][383c3c]さんの誕生日です！\nメッセージを送りませんか？[-]";

		// A not-yet-sent birthday card always uses the other-user layout with the other bottom
		// frame.
		SetOtherBirthdayYetPos();

		// WriteBase copies note_description into the label, so the text must be built first. It
		// also writes the generic timestamp, which the next line overwrites with the birthday
		// format.
		WriteBase();
		dateLabel.text = TimeStamp.BirthdayTimeStampSet(noteData.created);

		// The frame's bottom edge follows the description label at a -320 offset;
		// ResetAndUpdateAnchors applies the new anchor right away.
		noteFrame.bottomAnchor.Set(descriptionLabel.transform, 0f, -320f);
		noteFrame.ResetAndUpdateAnchors();
		// WriteBase may have shown the updated icon; this card always hides it.
		updatedIcon.gameObject.SetActive(false);
	}

//--------------------------------------------------------
/// ノートプレビュー情報書き込み
	public void WritePreviewData(NotePostData post, NoteControlScript nC)
	{
		// A preview has no NoteData: the name and avatar come from the controller's saved own
		// user, and the texts come from the unsent post.
		nCS = nC;
		nameLabel.text = nCS.savedMyUserData.name;
		categoryLabel.text = nCS.SetCategoryText(post.category_id);
		accessTypeLabel.text = nCS.SetAccessTypeText(post.access_type);
		descriptionLabel.text = post.note_description;
		avatarButton.normalSprite2D = nCS.myAvatarSpriteR;

		if (omikujiResult == null) omikujiResult = this.GetScript<Omikuji.View_Omikuji_Result>("View_Omikuji_Result");

		// The input mode decides what sits above the text. With no attachment, the description
		// sits 217 down. With a photo or an omikuji result, it sits 640 down to clear them. Other
		// modes change nothing here.
		switch (nCS.inputMode)
		{
		case InputMode.NoteInput:
		case InputMode.NoteUpdate:
			coordinateSprite.gameObject.SetActive(false);
			omikujiResult.gameObject.SetActive(false);
			descriptionLabel.transform.localPosition = Vector3.down * 217f;
			break;
		case InputMode.PhotoInput:
			coordinateSprite.gameObject.SetActive(true);
			omikujiResult.gameObject.SetActive(false);
			descriptionLabel.transform.localPosition = Vector3.down * 640f;
			break;
		case InputMode.OmikujiInput:
			omikujiResult.gameObject.SetActive(true);
			// The explicit cast requires ToNoteSceneParam.data to be a NoteParamOmikuji in this
			// mode; any other type throws InvalidCastException.
			omikujiResult.Init(((NoteParamOmikuji)ToNoteSceneParam.data).Data);
			coordinateSprite.gameObject.SetActive(false);
			descriptionLabel.transform.localPosition = Vector3.down * 640f;
			break;
		};
	}

	public void WriteDirectPreviewData(NotePostData post, NoteControlScript nC)
	{
		nCS = nC;
		nameLabel.text = nC.savedMyUserData.name;
		// A direct-message preview disables the avatar button, and the counterpart name gets the
		// honorific suffix.
		avatarButton.enabled = false;
		counterPartNameLabel.text = post.counterpart_user_name + "さん";
		descriptionLabel.text = post.note_description;
		avatarButton.normalSprite2D = nCS.myAvatarSpriteR;
	}

//--------------------------------------------------------
/// One Line Command
	void WriteNormalNote()
	{
		if (omikujiResult == null) omikujiResult = this.GetScript<Omikuji.View_Omikuji_Result>("View_Omikuji_Result");

		// self_flag 0 (someone else's note) shows the other bottom frame and menu button and hides
		// the access type, while 1 (own note) does the reverse. The alias fields are repointed
		// here, before WriteBase writes commentCountLabel and commentNewIcon; any other value
		// keeps the previous aliases.
		switch (noteData.user_data.self_flag)
		{
		case 0:
			SetOtherNotePos();
			myNoteBottomFrame.SetActive(false);
			otherNoteBottomFrame.SetActive(true);
			agreeNewIcon = otherAgreeNewIcon;		agreeCountLabel = otherAgreeCountLabel;
			commentNewIcon = otherCommentNewIcon;		commentCountLabel = otherCommentCountLabel;
			menuButton.SetActive(true);

			accessTypeLabel.gameObject.SetActive(false);
			break;
		case 1:
			SetMyNotePos();
			myNoteBottomFrame.SetActive(true);
			otherNoteBottomFrame.SetActive(false);
			agreeNewIcon = myAgreeNewIcon;		agreeCountLabel = myAgreeCountLabel;
			commentNewIcon = myCommentNewIcon;		commentCountLabel = mycommentCountLabel;
			menuButton.SetActive(false);

			accessTypeLabel.gameObject.SetActive(true);
			break;
		}

		categoryLabel.text = nCS.SetCategoryText(noteData.category_id);
		accessTypeLabel.text = nCS.SetAccessTypeText(noteData.access_type);

		///////////////////////////////////////
		/// detailFlagに関わらず表示する変数
		WriteBase();
		// Only an empty string counts as no image. When an image is set, the description drops to
		// 670 down, and the download runs as a coroutine on the controller, which is passed this
		// card.
		if (noteData.attached_image_url != string.Empty)
		{
			coordinateSprite.gameObject.SetActive(true);
			descriptionLabel.transform.localPosition = Vector3.down * 670f;
			nCS.StartCoroutine(nCS.NoteCoordinateTextureDownLoad(this));
		}
		else
		{
			coordinateSprite.gameObject.SetActive(false);
			descriptionLabel.transform.localPosition = Vector3.down * 217f;
		}

		// An omikuji result also pushes the description to 670 down, whatever the image branch
		// chose.
		omikujiResult.gameObject.SetActive(noteData.omikuji_data != null);
		if(noteData.omikuji_data != null)
		{
			descriptionLabel.transform.localPosition = Vector3.down * 670f;
			omikujiResult.Init(noteData.omikuji_data);
		}

		// agree_flag picks the button sprite; values other than 0 or 1 leave the previous sprite.
		switch (noteData.agree_flag)
		{
		case 0:
			agreeButton.normalSprite = "img_empathy01";
			break;
		case 1:
			agreeButton.normalSprite = "img_empathy02";
			break;
		}
		// For example, agree_count 5 gives "共感(5)".
		agreeCountLabel.text = "共感(" + noteData.agree_count.ToString() + ")";

		if (noteData.new_agree_count > 0)
		{
			agreeNewIcon.SetActive(true);
		}
		else
		{
			agreeNewIcon.SetActive(false);
		}
		///////////////////////////////////////

		ReadAllButtonSet();

		// Detail mode fills the shared columns and comment rows, then picks the input form state.
		if (detailFlag){
			SetColumns();
			SetComments();
			// Three cases: comments allowed and under the limit shows the input form; comments not
			// allowed shows the disabled form; the limit reached also shows the limit column under
			// the last comment row. comment_flag 1 with a hard_limit_flag other than 0 or 1
			// matches none of them and leaves the forms unchanged.
			if (noteData.comment_flag == 1 && noteData.hard_limit_flag == 0)
			{
				Debug.Log("コメントを許可,上限に未到達");
				nCS.commentInputForm.SetActive(true);
				nCS.disableInputForm.SetActive(false);
				nCS.limitOverCommentColumn.gameObject.SetActive(false);
			}
			else if (noteData.comment_flag == 0)
			{
				Debug.Log("コメントを不許可");
				nCS.commentInputForm.SetActive(false);
				nCS.disableInputForm.SetActive(true);
				nCS.limitOverCommentColumn.gameObject.SetActive(false);
			}
			else if (noteData.hard_limit_flag == 1)
			{
				Debug.Log("コメント数が上限に到達");
				nCS.commentInputForm.SetActive(false);
				nCS.disableInputForm.SetActive(true);
				nCS.limitOverCommentColumn.gameObject.SetActive(true);

				// Anchors to row commentList.Length - 1, so this branch needs at least one comment
				// in commentList.
				nCS.limitOverCommentColumn.topAnchor.Set(nCS.commentList[commentList.Length - 1].transform, 0f, 0f);
				nCS.limitOverCommentColumn.ResetAndUpdateAnchors();
			}
		}
	}

	void WriteBirthdayNote()
	{

		Debug.Log("<color=red>Commentd BIRTHDAY</color>");

		// Both birthday layouts show myNoteBottomFrame; they differ only in which side the avatar
		// and labels sit on.
		switch (noteData.user_data.self_flag)
		{
		case 0:
			SetOtherBirthdayNotePos();
			break;
		case 1:
			SetMyBirthdayNotePos();
			break;
		}

		///////////////////////////////////////
		/// detailFlagに関わらず表示する変数
		noteData.note_description = "[383c3c]お誕生日、おめでとうございます！\nお祝いのメッセージが届いています！[-]";
		// The fixed congratulation text set just above replaces the server description before
		// WriteBase copies it into the label.
		WriteBase();
		// Shortens the frame to 150 below the description; unlike WriteBirthdayData, this method
		// does not reset the anchors here.
		noteFrame.bottomAnchor.Set(descriptionLabel.transform, 0f, -150f);
		///////////////////////////////////////

		if (detailFlag){
			SetColumns();
			SetComments();
			if (noteData.comment_flag == 1 && noteData.hard_limit_flag == 0)
			{
				Debug.Log("コメントを許可,上限に未到達");
				nCS.commentInputForm.SetActive(true);
				nCS.disableInputForm.SetActive(false);
				nCS.limitOverCommentColumn.gameObject.SetActive(false);
			}
			else if (noteData.comment_flag == 0)
			{
				Debug.Log("コメントを不許可");
				nCS.commentInputForm.SetActive(false);
				nCS.disableInputForm.SetActive(true);
				nCS.limitOverCommentColumn.gameObject.SetActive(false);
			}
			else if (noteData.hard_limit_flag == 1)
			{
				Debug.Log("コメント数が上限に到達");
				nCS.commentInputForm.SetActive(false);
				nCS.disableInputForm.SetActive(true);
				nCS.limitOverCommentColumn.gameObject.SetActive(true);

				nCS.limitOverCommentColumn.topAnchor.Set(nCS.commentList[commentList.Length - 1].transform, 0f, 0f);
				nCS.limitOverCommentColumn.ResetAndUpdateAnchors();
			}
		}

		updatedIcon.gameObject.SetActive(false);//NEW BIRTHDAY用にFriendLimitedScript起動時にfalseにしても、一度表示されてしまう為OnetimeOnly
	}

	void WriteDirectNote()
	{
		// For someone else's note, the author's name is shown with "from"; for an own note, the
		// counterpart's name is shown with "to".
		switch(noteData.user_data.self_flag)
		{
		case 0://other
			SetOtherDirectNotePos();
			counterPartNameLabel.text = noteData.user_data.name + "さんより";
			break;
		case 1://self
			SetMyDirectNotePos();
			counterPartNameLabel.text = noteData.counterpart_user_data.name + "さんへ";
			break;
		};

		///////////////////////////////////////
		/// detailFlagに関わらず表示する変数
		WriteBase();
		///////////////////////////////////////

		if (detailFlag){
			// Detail mode lists every comment, so the single latest-comment preview is hidden.
			directLatestCPS.gameObject.SetActive(false);
			SetColumns();
			SetComments();

			if (noteData.comment_flag == 1 && noteData.hard_limit_flag == 0)
			{
				Debug.Log("コメントを許可,上限に未到達");
				nCS.commentInputForm.SetActive(true);
				nCS.disableInputForm.SetActive(false);
				nCS.limitOverCommentColumn.gameObject.SetActive(false);

			}
			else if (noteData.comment_flag == 0)
			{
				Debug.Log("コメントを不許可");
				nCS.commentInputForm.SetActive(false);
				nCS.disableInputForm.SetActive(true);
				nCS.limitOverCommentColumn.gameObject.SetActive(false);

			}
			else if (noteData.hard_limit_flag == 1)
			{
				Debug.Log("コメント数が上限に到達");
				nCS.commentInputForm.SetActive(false);
				nCS.disableInputForm.SetActive(true);
				nCS.limitOverCommentColumn.gameObject.SetActive(true);

				nCS.limitOverCommentColumn.topAnchor.Set(nCS.commentList[commentList.Length - 1].transform, 0f, 0f);
				nCS.limitOverCommentColumn.ResetAndUpdateAnchors();
			}

			// The frame bottom follows the limit column when the limit is reached, otherwise the
			// last comment's label, otherwise the description. For example, two comments under the
			// limit anchor the frame 100 below nCS.commentList[1].commentLabel.
			if (noteData.comment_count > 0)
			{
				if (noteData.hard_limit_flag == 1)
				{
					noteFrame.bottomAnchor.Set(nCS.limitOverCommentColumn.transform, 0f, -16f);
				}
				else
				{
					noteFrame.bottomAnchor.Set(nCS.commentList[commentList.Length - 1 ].commentLabel.transform, 0f, -100f);

				}
			}
			else
			{
				noteFrame.bottomAnchor.Set(descriptionLabel.transform, 0f, -100f);

			}
			noteFrame.ResetAndUpdateAnchors();
		}
		else
		{
			// Timeline mode rebuilds a CommentData from the note's latest_* fields and renders it
			// in directLatestCPS. The avatar download runs on this card's own coroutine, and the
			// frame ends 196 below whichever label is last.
			if (noteData.comment_count > 0){

			Debug.Log("SetLatestComment");
				directLatestCPS.gameObject.SetActive(true);
				Data.CommentData cD = new Data.CommentData();
				cD.user_data = new Data.UserData();
				cD.user_id = noteData.latest_comment_user_id;
				cD.user_data = noteData.latest_comment_user_data;
				cD.comment = noteData.latest_comment;
				cD.comment_id = noteData.latest_comment_id;
				cD.created = noteData.latest_comment_created;
				directLatestCPS.WriteCommentData(cD, this);
				StartCoroutine(nCS.DirectNoteLatestAvatarTextureDownLoad(this));
				noteFrame.bottomAnchor.Set(directLatestCPS.commentLabel.transform, 0f, -196f);
			}else{
				directLatestCPS.gameObject.SetActive(false);
				noteFrame.bottomAnchor.Set(descriptionLabel.transform, 0f, -196f);
			}
		}
	}

/// Base情報書き込みをまとめる
///  WriteNormalNote, WriteBirthdayNote, WriteDirectNote, WriteBirthdayDataで使う処理
	void WriteBase()
	{
		// Shared by every note writer, and it relies on the alias fields already pointing at the
		// visible frame's widgets.
		avatarButton.pressed = Color.white;

		nameLabel.text = noteData.user_data.name;
		dateLabel.text = TimeStamp.TimeStampSet(noteData.created);
		descriptionLabel.text = noteData.note_description;

		// For example, 0 comments with comment_flag 0 shows "コメント(-)", while 0 comments with
		// comments allowed shows "コメント(0)".
		commentCountLabel.text = "コメント(" + noteData.comment_count.ToString() + ")";

		if (noteData.comment_count == 0 && noteData.comment_flag == 0)
		{
			commentCountLabel.text = "コメント(-)";
		}

		if (noteData.user_data.friend_flag == 1)
		{
			friendIcon.SetActive(true);
		}
		else
		{
			friendIcon.SetActive(false);
		}

		// The updated icon appears only when the modified timestamp is strictly later than
		// created.
		if (noteData.modified > noteData.created)
		{
			updatedIcon.SetActive(true);
		}
		else
		{
			updatedIcon.SetActive(false);
		}

		if (noteData.new_flag == 1)
		{
			noteNewIcon.SetActive(true);
		}
		else
		{
			noteNewIcon.SetActive(false);
		}

		// New-comment badges are shown only on a friend's note or an own note; other users' notes
		// never show them.
		if (noteData.user_data.friend_flag == 1 || noteData.user_data.self_flag == 1)
		{
			if (noteData.new_comment_count > 0)
			{
				commentNewIcon.SetActive(true);
			}
			else
			{
				commentNewIcon.SetActive(false);
			}
		}
		else
		{
			commentNewIcon.SetActive(false);
		}
	}

	void ReadAllButtonSet()
	{
		// In timeline mode, a description taller than 105 pixels is clamped to 3 lines, and the
		// frame anchors are reset so the card shrinks. The height is read before clamping, so it
		// reflects the full text.
		if (!detailFlag)
		{
			if (descriptionLabel.height <= 105)
			{
				readAllLabel.gameObject.SetActive(false);
			}
			else
			{
				readAllLabel.gameObject.SetActive(true);
				descriptionLabel.maxLineCount = 3;
				noteFrame.ResetAndUpdateAnchors();
				readAllLabel.text = "[u]…続きを読む";
				readAllFlag = false;
			}
		}
		else
		{
			readAllLabel.gameObject.SetActive(false);
		}
	}

	public void SetColumns()
	{
		// Places the controller's shared detail grid. Types 1 and 3 anchor it to this card. Type 4
		// anchors it to the description, with horizontal offsets that keep the same 224 width but
		// shift it by 119 between the other layout (-50 to 174) and the own layout (-169 to 55).
		switch (noteData.note_type)
		{
		case 1:
		case 3:
			nCS.columnGridDetail.thisFrame
				.SetAnchor(gameObject, 0f, -16, 0f, -257, 1f, 16, 0f, -30);
			break;
		case 4:
			switch (noteData.user_data.self_flag)
			{
			case 0:
				nCS.columnGridDetail.thisFrame
					.SetAnchor(descriptionLabel.gameObject, 0f, -50, 0f, -317, 1f, 174, 0f, -87);
				break;
			case 1:
				nCS.columnGridDetail.thisFrame
					.SetAnchor(descriptionLabel.gameObject, 0f, -169, 0f, -317, 1f, 55, 0f, -87);
				break;
			}
			break;
		}

		// Each column is shown and filled only when its count is above zero.
		if (noteData.agree_count > 0)
		{
			nCS.columnGridDetail.agreeColumn.gameObject.SetActive(true);
			nCS.columnGridDetail.agreeColumn.WriteAgreeColumn(this);
		}
		else
		{
			nCS.columnGridDetail.agreeColumn.gameObject.SetActive(false);
		}

		if (noteData.comment_count > 0)
		{
			nCS.columnGridDetail.commentColumn.gameObject.SetActive(true);
			nCS.columnGridDetail.commentColumn.WriteCommentColumn(this);
		}
		else
		{
			nCS.columnGridDetail.commentColumn.gameObject.SetActive(false);
		}

		// Repositioning after the toggles lets the grid close up around hidden columns.
		nCS.columnGridDetail.thisGrid.Reposition();
	}

	public void SetComments()
	{
		// Comment i is written into the controller's pooled row i and reparented under the comment
		// column. Row 0 hides its separator line and hangs from the column top; each later row
		// hangs from the row before it.
		for (var i = 0; i < commentList.Length; i++)
		{
			nCS.commentList[i].WriteCommentData(commentList[i], this);
			nCS.commentList[i].transform.parent = nCS.columnGridDetail.commentColumn.transform;
			nCS.commentList[i].transform.localScale = Vector3.one;
			nCS.commentList[i].gameObject.SetActive(true);
			if (i == 0)
			{
				nCS.commentList[i].frameLine.SetActive(false);
				nCS.commentList[i].commentFrame.topAnchor.Set(nCS.columnGridDetail.commentColumn.transform, 0f, 0f);
			}
			else
			{
				nCS.commentList[i].commentFrame.topAnchor.Set(nCS.commentList[i - 1].transform, 0f, 0f);
			}
		}

		// With more than 3 comments, the open column appears and all but the last 3 rows are
		// hidden. The first visible row is re-anchored under the open column. For example, with 5
		// comments, rows 0 and 1 are hidden, row 2 sits under the open column, and rows 3 and 4
		// stay chained.
		if (commentList.Length > 3)
		{
			nCS.columnGridDetail.commentOpenColumn.gameObject.SetActive(true);
			nCS.columnGridDetail.commentOpenColumn.WriteOpenColumn(this);
			for (var j = 0; j < commentList.Length - 3; j++)
			{
				nCS.commentList[j].gameObject.SetActive(false);
			}
			nCS.commentList[commentList.Length - 3].commentFrame.topAnchor.Set(nCS.columnGridDetail.commentOpenColumn.transform, 0f, 0f);
		}
		else
		{
			nCS.columnGridDetail.commentOpenColumn.gameObject.SetActive(false);
		}

		// Anchors are reset only after the whole chain is set, because each row's position depends
		// on the row before it.
		for (var k = 0; k < commentList.Length; k++)
		{
			nCS.commentList[k].commentFrame.ResetAndUpdateAnchors();
		}
	}

	/// <summary>
	/// The own layout puts the avatar on the left (x -204); SetOtherNotePos mirrors it to x 204 and
	/// moves the labels left.
	/// </summary>
	void SetMyNotePos()
	{
		avatarButton.transform.localPosition = new Vector3(-204, -78, 0);
		nameLabel.transform.localPosition = new Vector3(-97, -116, 0);
		dateLabel.transform.localPosition = new Vector3(265, -30, 0);
		categoryLabel.transform.localPosition = new Vector3(-97, -170, 0);
		noteNewIcon.transform.localPosition = new Vector3(-76, -31, 0);
		updatedIcon.transform.localPosition = new Vector3(62, -31, 0);
	}
	void SetOtherNotePos()
	{
		avatarButton.transform.localPosition = new Vector3(204, -78, 0);
		nameLabel.transform.localPosition = new Vector3(-275, -116, 0);
		dateLabel.transform.localPosition = new Vector3(99, -30, 0);
		categoryLabel.transform.localPosition = new Vector3(-275, -171, 0);
		noteNewIcon.transform.localPosition = new Vector3(-207, -31, 0);
		updatedIcon.transform.localPosition = new Vector3(-104, -31, 0);
	}

	/// <summary>
	/// The birthday layouts also fix the description at 520 down; the other-user variant does not
	/// move updatedIcon.
	/// </summary>
	void SetMyBirthdayNotePos()
	{
		myNoteBottomFrame.SetActive(true);
		otherNoteBottomFrame.SetActive(false);
		avatarButton.transform.localPosition = new Vector3(-204, -78, 0);
		nameLabel.transform.localPosition = new Vector3(-97, -116, 0);
		dateLabel.transform.localPosition = new Vector3(265, -30, 0);
		descriptionLabel.transform.localPosition = new Vector3(0, -520, 0);
		categoryLabel.transform.localPosition = new Vector3(-97, -170, 0);
		noteNewIcon.transform.localPosition = new Vector3(-76, -31, 0);
		updatedIcon.transform.localPosition = new Vector3(62, -31, 0);
	}
	void SetOtherBirthdayNotePos()
	{
		myNoteBottomFrame.SetActive(true);
		otherNoteBottomFrame.SetActive(false);
		avatarButton.transform.localPosition = new Vector3(204, -78, 0);
		nameLabel.transform.localPosition = new Vector3(-275, -116, 0);
		descriptionLabel.transform.localPosition = new Vector3(0, -520, 0);
		dateLabel.transform.localPosition = new Vector3(99, -30, 0);
		categoryLabel.transform.localPosition = new Vector3(-275, -171, 0);
		noteNewIcon.transform.localPosition = new Vector3(-207, -31, 0);
	}
	/// <summary>
	/// Used only by WriteBirthdayData for a birthday card not yet sent; unlike
	/// SetOtherBirthdayNotePos, it shows the other bottom frame.
	/// </summary>
	void SetOtherBirthdayYetPos()
	{
		myNoteBottomFrame.SetActive(false);
		otherNoteBottomFrame.SetActive(true);
		avatarButton.transform.localPosition = new Vector3(204, -78, 0);
		nameLabel.transform.localPosition = new Vector3(-275, -116, 0);
		descriptionLabel.transform.localPosition = new Vector3(0, -520, 0);
		dateLabel.transform.localPosition = new Vector3(99, -30, 0);
		categoryLabel.transform.localPosition = new Vector3(-275, -171, 0);
		noteNewIcon.transform.localPosition = new Vector3(-207, -31, 0);
	}

	/// <summary>
	/// The speech balloon is flipped for own messages and unflipped for others, following the
	/// avatar as it moves between x -212 and 212.
	/// </summary>
	void SetMyDirectNotePos()
	{
		avatarButton.transform.localPosition = new Vector3(-212, -164, 0);
		nameLabel.transform.localPosition = new Vector3(-140, -135, 0);
		descriptionLabel.transform.localPosition = new Vector3(-151, -183, 0);
		menuButton.transform.localPosition = new Vector3(250, -135, 0);
		noteNewIcon.transform.localPosition = new Vector3(-90, -70, 0);
		directBaloon.transform.localPosition = new Vector3(-183, -156, 0);
		directBaloon.flip = UIBasicSprite.Flip.Horizontally;
	}

	void SetOtherDirectNotePos()
	{
		avatarButton.transform.localPosition = new Vector3(212, -164, 0);
		nameLabel.transform.localPosition = new Vector3(-270, -135, 0);
		descriptionLabel.transform.localPosition = new Vector3(-270, -183, 0);
		menuButton.transform.localPosition = new Vector3(110, -135, 0);
		noteNewIcon.transform.localPosition = new Vector3(-230, -70, 0);
		directBaloon.transform.localPosition = new Vector3(-290, -156, 0);
		directBaloon.flip = UIBasicSprite.Flip.Nothing;
	}

	public void InputFormButtonOnClick()
	{
		Debug.Log("InputFormButtonOnClick");
		nCS.InputFormButtonOnClick();
	}

	public void ReadAllDescriptionOnClick()
	{
		// maxLineCount 0 lifts NGUI's line limit; each toggle resets the frame anchors so the card
		// height follows the text.
		if (!readAllFlag)
		{
			descriptionLabel.maxLineCount = 0;
			noteFrame.ResetAndUpdateAnchors();
			readAllLabel.text = "[u]閉じる";
			readAllFlag = true;
		}
		else
		{
			descriptionLabel.maxLineCount = 3;
			noteFrame.ResetAndUpdateAnchors();
			readAllLabel.text = "[u]…続きを読む";
			readAllFlag = false;
		}
	}

	public void AvatarButtonOnClick()
	{
		// Either way, the profile popup is reparented under the controller's UI root.
		if(!directPostingFlag)
		{
			Debug.Log("AvatarButtonOnCLick");
			Profile.ProfileAvatar popup = Profile.ProfileAvatar.Show(noteData.user_data.user_id);
			popup.transform.parent = nCS.noteUIRoot.transform;
		}
		else
		{
			Profile.ProfileAvatar popup = Profile.ProfileAvatar.Show(nCS.savedOtherUserData.user_id);
			popup.transform.parent = nCS.noteUIRoot.transform;
		}
	}

	public void HistoryAvatarButtonOnClick()
	{
		Debug.Log("HistoryAvatarButtonOnCLick");
		Profile.ProfileAvatar popup = Profile.ProfileAvatar.Show (historyData.user_data.user_id);
		popup.transform.parent = nCS.noteUIRoot.transform;
	}

	public void AgreeButtonOnClick()
	{
		Debug.Log("AgreeButtonOnClick");
		// On someone else's note, the button adds or cancels an agree depending on agree_flag. On
		// an own note, detail mode opens the agree list, or shows a popup when there are none, and
		// timeline mode requests the note's detail.
		if (detailFlag)
		{
			switch (noteData.user_data.self_flag) {
			case 0:
				switch (noteData.agree_flag) {
				case 0:
					nCS.PostAddAgree(noteData.note_type, noteData.note_id);
					break;
				case 1:
					nCS.PostCancelAgree(noteData.note_type, noteData.note_id);
					break;
				}
				break;
			case 1:
				if (noteData.agree_count > 0)
				{
					nCS.columnGridDetail.agreeColumn.AgreeListOpenButtonOnClick();
				}
				else
				{
					Common.Popup.Show("共感がありません。", Common.PopupType.OK);
				}
				break;
			}
		}
		else
		{
			nCS.savedTimelineNote = this;
			switch (noteData.user_data.self_flag) {
			case 0:
				switch (noteData.agree_flag) {
				case 0:
					nCS.PostAddAgree(noteData.note_type, noteData.note_id);
					break;
				case 1:
					nCS.PostCancelAgree(noteData.note_type, noteData.note_id);
					break;
				}
				break;
			case 1:
				nCS.RequestNoteDetail(noteData.note_type, noteData.note_id);
				break;
			}
		}
	}

	public void CommentButtonOnClick()
	{
		Debug.Log("CommentButtonOnClick");
		// Only the timeline card reacts; in detail mode the click does nothing.
		if (!detailFlag)
		{
			nCS.savedTimelineNote = this;
			nCS.RequestNoteDetail(noteData.note_type, noteData.note_id);
		}
	}

	public void NoteNoticeOpenButtonOnClick()
	{
		Debug.Log("NoteNoticeButtonOnClick");
		nCS.savedTimelineNote = this;
		// Notice cards open the note named by historyData, because their noteData is an empty
		// placeholder.
		nCS.RequestNoteDetail(historyData.note_type,historyData.note_id);
	}

	public void MenuButtonOnClick()
	{
		Debug.Log("MenuButtonOnClick");
		// Someone else's note opens the controller's other-note popup panel, and an own note goes
		// to edit; only the timeline branch records this card first.
		if (detailFlag)
		{
			switch (noteData.user_data.self_flag)
			{
			case 0:
					nCS.otherNotePopupPanel.SetActive(true);
					break;
			case 1:
				nCS.EditButtonOnClick();
				break;
			}
		}
		else
		{
			nCS.savedTimelineNote = this;
			switch (noteData.user_data.self_flag)
			{
			case 0:
					nCS.otherNotePopupPanel.SetActive(true);
					break;
			case 1:
				nCS.EditButtonOnClick();
				break;
			}
		}
	}

	public void SendButtonOnClick()
	{
		nCS.savedTimelineNote = this;
		// An empty message is replaced by a default greeting, written back into the input field,
		// before the controller posts it.
		if (birthdayInput.value == string.Empty)
		{
			birthdayInput.value = "お誕生日おめでとうございます！\nこれからも仲良くしてね☆";
		}
		nCS.PostCommentButtonOnClick(birthdayInput.value);
	}

	public void EditButtonOnClick()
	{
		Debug.Log("EditButtonOnClick");
		// Both branches edit through the controller; only the timeline branch first records which
		// card was tapped.
		if (detailFlag)
		{
			nCS.EditButtonOnClick();
		}
		else
		{
			nCS.savedTimelineNote = this;
			nCS.EditButtonOnClick();
		}
	}
}
}
