/*
 * Drives one input form for posting or editing notes, greeting-board posts and comment replies,
 * with a preview step before sending. Each public Init method first binds the right set of widgets
 * (ObjectSwitchType, or the comment widgets directly), then builds a post-data object from
 * defaults or existing data, then wires button handlers that carry that same object as a bound
 * parameter. The category, access-type and comment-flag handlers change that object in place, the
 * check handler copies the typed text into it and shows the preview, and the post handler sends it
 * through Note_RequestHelper, which gets OnClickInputBack to destroy the view. Field values are
 * shared state that later handlers read, so the Init order matters.
 */
using System;
using System.Collections;
using UnityEngine;
using Data;
using Common;

namespace Note
{
	public class View_Note_Input : ViewBase
	{
        /// <summary>
        /// Hidden on every Init by InitCommonObject; shown only after a check handler accepts the
        /// input, and hidden again by the preview back buttons.
        /// </summary>
        private UIPanel previewPanel;

        private UIWidget inputWidget;
        private UIInput uiInput;
        private UILabel countLabel;

        private UIButton categoryButton;
        private UILabel categoryLabel;

        private UIButton accessTypeButton;
        private UILabel accessTypeLabel;

        /// <summary>
        /// Index 0 is the comment-off button and index 1 the comment-on button; SetNormalButton and
        /// SetCommentFlagButton rely on this order. Only the normal and image forms assign it.
        /// </summary>
        private UIButton[] commentFlagButton;

        private UIButton deleteButton;
        private UIButton checkButton;

        private UI2DSprite image2DSprite;

        private UIPanel avatarPanel;
        private SmileAvatar.SmileAvatarManager smileAvatar;

        /// <summary>
        /// Filled with the preview list item that matches the active form; the check handlers call
        /// its Init with the post data and optional image.
        /// </summary>
        private ListItem_Note_Base preview;
        private UIButton postButton;
        private UIButton editButton;

        /// <summary>
        /// ObjectSwitchType must run before InitNormalData, because that method writes to uiInput,
        /// deleteButton and the category, access-type and comment-flag widgets it assigns. Passing
        /// normalFlag true makes ButtonSwitchType wire the category, access-type and comment-flag
        /// buttons too.
        /// </summary>
        public void InitNormalInput(Action<BaseReceive> didLoad)
        {
            GetScript<UILabel>("InputHeaderLabel").text = "ノート投稿";
            ObjectSwitchType(InputType.NormalInput);

            var postData = InitNormalData();

            InitCommonObject();
            ButtonSwitchType(postData, null, null, true);

            preview = GetScript<ListItem_Note_Normal>("NormalPreview");
            postButton = GetScript<UIButton>("NormalPostButton");
            editButton = GetScript<UIButton>("NormalEditButton");
            // NGUI binds the handler by method name, so renaming OnClickPostNormalInput breaks
            // this silently; parameters are filled by position, so index 0 is the post data and
            // index 1 the callback.
            var postButtonEvent = new EventDelegate(this, "OnClickPostNormalInput");
            postButtonEvent.parameters[0].value = postData;
            postButtonEvent.parameters[1].value = didLoad;
            EventDelegate.Add(editButton.onClick, OnClickPreviewBack);
            postButton.onClick.Add(postButtonEvent);
        }

        /// <summary>
        /// Same flow as InitNormalInput but the post data starts as a copy of the existing note,
        /// the current image and the note's omikuji data go to ButtonSwitchType, and a delete
        /// handler is wired. InitNormalData leaves the delete button visible because data is not
        /// null.
        /// </summary>
        public void InitNormalUpdate(Action<BaseReceive, bool> didUpdate, Action<BaseReceive, bool> didDelete, NoteData data, Sprite image)
        {
            GetScript<UILabel>("InputHeaderLabel").text = "ノート編集";
            ObjectSwitchType(InputType.NormalUpdate);

            var postData = InitNormalData(data);

            InitCommonObject();
            ButtonSwitchType(postData, image, data.omikuji_data, true);

            preview = GetScript<ListItem_Note_Normal>("NormalPreview");
            postButton = GetScript<UIButton>("NormalPostButton");
            editButton = GetScript<UIButton>("NormalEditButton");
            var postButtonEvent = new EventDelegate(this, "OnClickPostNormalUpdate");
            postButtonEvent.parameters[0].value = postData;
            postButtonEvent.parameters[1].value = didUpdate;
            postButton.onClick.Add(postButtonEvent);
            EventDelegate.Add(editButton.onClick, OnClickPreviewBack);

            // The delete handler shares the same post-data object, so whatever the user changed in
            // the form is what gets sent with the delete request.
            var deleteButtonEvent = new EventDelegate(this, "OnClickDeleteNote");
            deleteButtonEvent.parameters[0].value = postData;
            deleteButtonEvent.parameters[1].value = didDelete;
            deleteButton.onClick.Add(deleteButtonEvent);
        }

        /// <summary>
        /// Opened from another scene with ToNoteSceneParam.data set; the boot type fixes the
        /// category and decides which content is shown beside the text. InitCommonObject gets true
        /// so the input back button returns to the previous scene instead of only closing this
        /// view.
        /// </summary>
        public void InitFromOtherScene()
        {
            GetScript<UILabel>("InputHeaderLabel").text = "ノート投稿";
            ObjectSwitchType(InputType.ImageInput);

            var postData = SetNoteDataFromOtherScene(ToNoteSceneParam.data.BootType);

            // The image form needs the category, access-type and comment-flag buttons wired
            // directly, since ButtonSwitchType is not called on this path.
            SetNormalButton(postData);
            InitCommonObject(true);

            preview = GetScript<ListItem_Note_Normal>("NormalPreview");
            postButton = GetScript<UIButton>("NormalPostButton");
            editButton = GetScript<UIButton>("NormalEditButton");
            EventDelegate.Add(editButton.onClick, OnClickPreviewBack);

            switch(ToNoteSceneParam.data.BootType) {
            // The check and post buttons get no handlers here; CreateThumbnail wires them only
            // after the avatar has loaded, the fade-out has finished and the render is done.
            case NoteBootType.Closet:            // クローゼット用
                avatarPanel.gameObject.SetActive(true);
                smileAvatar.InitSmileAvatar((int)StaticManager.userID, (ToNoteSceneParam.data as NoteParamCloset).Data);
                smileAvatar.AvatarLoadComp = () => {
                    SingletonMonoBehaviour<LoadingManager>.Instance.FadeOut(() => {
                        // The coroutine runs on Note_RequestHelper rather than on this view, so
                        // OnClickExit's StopAllCoroutines on that helper also stops it.
                        Note_RequestHelper.SharedInstance.StartCoroutine(CreateThumbnail(postData));
                    });
                };
                break;

            case NoteBootType.Room:              // モデルルーム用
                // The preview sprite covers a 512 by 400 rect of the saved screenshot starting at
                // the lower-left corner, while the post button sends the Texture2D from the room
                // parameter data.
                var sprite = Sprite.Create(StaticManager.roomNoteScreenShot, new Rect(0, 0, 512f, 400f), Vector2.zero);
                image2DSprite.sprite2D = sprite;
                image2DSprite.gameObject.SetActive(true);
                SingletonMonoBehaviour<LoadingManager>.Instance.FadeOut(null);
                SetCheckButton(postData, sprite);
                SetPostButton(postData, (ToNoteSceneParam.data as NoteParamRoom).Data);
                break;
                
            // This case and the Diet and StepCount cases below fill a content widget from the
            // parameter data and post no image, so both the check and post handlers get null.
            case NoteBootType.Omikuji:              // おみくじ用
                GetScript<Omikuji.View_Omikuji_Result>("Input_Omikuji_Result").Init((ToNoteSceneParam.data as NoteParamOmikuji).Data);
                SingletonMonoBehaviour<LoadingManager>.Instance.FadeOut(null);
                SetCheckButton(postData, null);
                SetPostButton(postData, null);
                break;
            
            case NoteBootType.Diet:
                Debug.Log("Diet");
                GetScript<Diet.ListItem_Diet_Memo>("Input_Diet_Memo").Init((ToNoteSceneParam.data as NoteParamDiet).Data, Diet.DispMode.Note);
                SingletonMonoBehaviour<LoadingManager>.Instance.FadeOut(null);
                SetCheckButton(postData, null);
                SetPostButton(postData, null);
                break;

            case NoteBootType.StepCount:
                Debug.Log("StepCount");
                GetScript<StepCount.ListItem_StepCount_History>("Input_StepCount").Init((ToNoteSceneParam.data as NoteParamStepCount).Data, true);
                SingletonMonoBehaviour<LoadingManager>.Instance.FadeOut(null);
                SetCheckButton(postData, null);
                SetPostButton(postData, null);
                break;
            }
        }

        /// <summary>
        /// The greeting form has no category, access-type or comment-flag widgets, so
        /// ButtonSwitchType is called with normalFlag false and only the check button is wired.
        /// </summary>
        public void InitGreetingInput(Action<BaseReceive> didLoad)
        {
            GetScript<UILabel>("InputHeaderLabel").text = "あいさつ伝言板への投稿";
            ObjectSwitchType(InputType.GreetingInput);

            // InitGreetingData fills the counterpart name from Note_RequestHelper.otherUserData,
            // so that data must be set before a new greeting post is opened.
            var postData = InitGreetingData();

            InitCommonObject();
            ButtonSwitchType(postData);

            preview = GetScript<ListItem_Note_Greeting>("GreetingPreview");
            postButton = GetScript<UIButton>("GreetingPostButton");
            editButton = GetScript<UIButton>("GreetingEditButton");
            var postButtonEvent = new EventDelegate(this, "OnClickPostGreetingInput");
            postButtonEvent.parameters[0].value = postData;
            postButtonEvent.parameters[1].value = didLoad;
            EventDelegate.Add(editButton.onClick, OnClickPreviewBack);
            postButton.onClick.Add(postButtonEvent);
        }

        /// <summary>
        /// Mirrors InitGreetingInput but starts from the existing note and adds a delete handler
        /// that shares the same post-data object as the update.
        /// </summary>
        public void InitGreetingUpdate(Action<BaseReceive, bool> didUpdate, Action<BaseReceive, bool> didDelete, NoteData data)
        {
            GetScript<UILabel>("InputHeaderLabel").text = "あいさつ伝言板の編集";
            ObjectSwitchType(InputType.GreetingUpdate);

            var postData = InitGreetingData(data);

            InitCommonObject();
            ButtonSwitchType(postData);
            preview = GetScript<ListItem_Note_Greeting>("GreetingPreview");
            postButton = GetScript<UIButton>("GreetingPostButton");
            editButton = GetScript<UIButton>("GreetingEditButton");
            var postButtonEvent = new EventDelegate(this, "OnClickPostGreetingUpdate");
            postButtonEvent.parameters[0].value = postData;
            postButtonEvent.parameters[1].value = didUpdate;
            postButton.onClick.Add(postButtonEvent);
            EventDelegate.Add(editButton.onClick, OnClickPreviewBack);

            var deleteButtonEvent = new EventDelegate(this, "OnClickDeleteNote");
            deleteButtonEvent.parameters[0].value = postData;
            deleteButtonEvent.parameters[1].value = didDelete;
            deleteButton.onClick.Add(deleteButtonEvent);
        }

        /// <summary>
        /// Comment forms skip ObjectSwitchType and bind uiInput, deleteButton and checkButton
        /// directly, since both comment methods use the same comment widgets.
        /// </summary>
        public void InitCommentInput(Action<BaseReceive> didAdd, NoteData data, CommentData parent)
        {
            GetScript<UILabel>("InputHeaderLabel").text = "コメント返信";
            var commentPanel = GetScript<UIPanel>("CommentWidget");
            commentPanel.gameObject.SetActive(true);

            uiInput = GetScript<UIInput>("CommentInputFrame");
            EventDelegate.Add(uiInput.onChange, CommentInputValueOnChange);
            deleteButton = GetScript<UIButton>("CommentDeleteButton");
            checkButton = GetScript<UIButton>("CommentCheckButton");

            InitCommonObject();

            // The parent comment is shown with the self or other style depending on whether it
            // belongs to the current user.
            var name = (parent.user_data.self_flag == NoteDefine.TRUE) ? "ListItem_Note_Comment_Self" : "ListItem_Note_Comment_Other";
            var baseComment = GetScript<ListItem_Note_Comment>(name);
            baseComment.gameObject.SetActive(true);
            baseComment.Init(parent);
            
            // InitCommentNewData prefills uiInput, so it must run after uiInput is assigned above.
            var postData = InitCommentNewData(data, parent);
            var eventDelegate0 = new EventDelegate(this, "OnClickCheckComment");
            eventDelegate0.parameters[0].value = postData;
            EventDelegate.Add(checkButton.onClick, eventDelegate0);

            preview = GetScript<ListItem_Note_Comment>("CommentPreview");
            postButton = GetScript<UIButton>("CommentPostButton");
            editButton = GetScript<UIButton>("CommentEditButton");
            var postButtonEvent = new EventDelegate(this, "OnClickPostCommentInput");
            postButtonEvent.parameters[0].value = postData;
            postButtonEvent.parameters[1].value = didAdd;
            postButton.onClick.Add(postButtonEvent);
            EventDelegate.Add(editButton.onClick, OnClickPreviewBack);

            // A new reply has nothing to delete, so the delete button is hidden here instead of
            // through a data null check.
            deleteButton.gameObject.SetActive(false);

            // Repositioning runs after the parent comment is activated so that the table lays out
            // with it included.
            GetScript<UITable>("CommentTable").Reposition();
        }

        /// <summary>
        /// When commentData is null the edit starts from the note's latest comment (see
        /// InitCommentEditData); otherwise from the given comment. Update and delete share one
        /// post-data object.
        /// </summary>
        public void InitCommentUpdate(Action<BaseReceive, bool> didUpdate, Action<BaseReceive, bool> didDelete, NoteData noteData, CommentData commentData = null)
        {
            GetScript<UILabel>("InputHeaderLabel").text = "コメント編集";
            var commentPanel = GetScript<UIPanel>("CommentWidget");
            commentPanel.gameObject.SetActive(true);

            uiInput = GetScript<UIInput>("CommentInputFrame");
            EventDelegate.Add(uiInput.onChange, CommentInputValueOnChange);
            deleteButton = GetScript<UIButton>("CommentDeleteButton");
            checkButton = GetScript<UIButton>("CommentCheckButton");

            InitCommonObject();

            var postData = InitCommentEditData(noteData, commentData);
            var checkButtonEvent = new EventDelegate(this, "OnClickCheckComment");
            checkButtonEvent.parameters[0].value = postData;
            EventDelegate.Add(checkButton.onClick, checkButtonEvent);

            preview = GetScript<ListItem_Note_Comment>("CommentPreview");
            postButton = GetScript<UIButton>("CommentPostButton");
            editButton = GetScript<UIButton>("CommentEditButton");
            var postButtonEvent = new EventDelegate(this, "OnClickPostCommentUpdate");
            postButtonEvent.parameters[0].value = postData;
            postButtonEvent.parameters[1].value = didUpdate;
            postButton.onClick.Add(postButtonEvent);
            EventDelegate.Add(editButton.onClick, OnClickPreviewBack);

            var deleteButtonEvent = new EventDelegate(this, "OnClickDeleteComment");
            deleteButtonEvent.parameters[0].value = postData;
            deleteButtonEvent.parameters[1].value = didDelete;
            deleteButton.onClick.Add(deleteButtonEvent);
        }

        /// <summary>
        /// Every Init calls this; it activates the view, hides the preview panel and wires the back
        /// and exit buttons on both the input and preview layers.
        /// </summary>
        private void InitCommonObject(bool backSceneFlag = false)
        {
            this.gameObject.SetActive(true);
            previewPanel = GetScript<UIPanel>("PreviewPanel"); 
            previewPanel.gameObject.SetActive(false);

            // Only the path opened from another scene uses true, where leaving the input means
            // returning to that scene rather than destroying this view.
            var inputBackFunc = backSceneFlag ? "OnClickBackScene" : "OnClickInputBack";

            var backButton0 = GetScript<UIButton>("InputBackButton");
            var backButtonEvent0 = new EventDelegate(this, inputBackFunc);
            EventDelegate.Add(backButton0.onClick, backButtonEvent0);

            var exitButton0 = GetScript<UIButton>("InputExitButton");
            EventDelegate.Add(exitButton0.onClick, OnClickExit);

            var backButton1 = GetScript<UIButton>("PreviewBackButton");
            EventDelegate.Add(backButton1.onClick, OnClickPreviewBack);

            var exitButton1 = GetScript<UIButton>("PreviewExitButton");
            EventDelegate.Add(exitButton1.onClick, OnClickExit);
        }

        /// <summary>
        /// Assigns the widget fields for the chosen form and leaves the others untouched, so any
        /// handler that reads a field not assigned here gets whatever it held before. For the
        /// greeting types the count label, category, access-type and comment-flag fields are not
        /// set.
        /// </summary>
        private void ObjectSwitchType(InputType type)
        {

            switch(type)
            {
            case InputType.NormalInput:  // noteInput or noteUpdate
            case InputType.NormalUpdate:  // noteInput or noteUpdate
                inputWidget = GetScript<UIWidget>("NoteWidget");
                categoryButton = GetScript<UIButton>("NoteSelectCategory");
                categoryLabel = GetScript<UILabel>("NoteCategoryLabel");
                accessTypeButton = GetScript<UIButton>("NoteSelectAccessType");
                accessTypeLabel = GetScript<UILabel>("NoteAccessTypeLabel");
                countLabel = GetScript<UILabel>("NoteCountLabel");
                uiInput = GetScript<UIInput>("NoteInputFrame");
                // The note and image text fields use the 500-character note rule, while the
                // greeting field below uses the shorter comment rule.
                EventDelegate.Add(uiInput.onChange, NoteInputValueOnChange);
                commentFlagButton = new UIButton[] { GetScript<UIButton>("NoteCommentOff"), GetScript<UIButton>("NoteCommentOn") };
                deleteButton = GetScript<UIButton>("NoteDeleteButton");
                checkButton = GetScript<UIButton>("NoteCheckButton");
                break;

            case InputType.ImageInput:
            case InputType.ImageUpdate:
                avatarPanel = GetScript<UIPanel>("AvatarPanel");
                smileAvatar = GetScript<SmileAvatar.SmileAvatarManager>("View"); 
                image2DSprite = GetScript<UI2DSprite>("Image2DSprite");
                inputWidget = GetScript<UIWidget>("ImageWidget");
                categoryButton = GetScript<UIButton>("ImageSelectCategory");
                categoryLabel = GetScript<UILabel>("ImageCategoryLabel");
                accessTypeButton = GetScript<UIButton>("ImageSelectAccessType");
                accessTypeLabel = GetScript<UILabel>("ImageAccessTypeLabel");
                countLabel = GetScript<UILabel>("ImageCountLabel");
                uiInput = GetScript<UIInput>("ImageInputFrame");
                EventDelegate.Add(uiInput.onChange, NoteInputValueOnChange);
                commentFlagButton = new UIButton[] { GetScript<UIButton>("ImageCommentOff"), GetScript<UIButton>("ImageCommentOn") };
                deleteButton = GetScript<UIButton>("ImageDeleteButton");
                checkButton = GetScript<UIButton>("ImageCheckButton");
                break;

            case InputType.GreetingInput:
            case InputType.GreetingUpdate:
                inputWidget = GetScript<UIWidget>("GreetingWidget");
                uiInput = GetScript<UIInput>("GreetingInputFrame");
                EventDelegate.Add(uiInput.onChange, CommentInputValueOnChange);
                deleteButton = GetScript<UIButton>("GreetingDeleteButton");
                checkButton = GetScript<UIButton>("GreetingCheckButton");
                break;
            }
            // inputWidget must be set by one of the cases, otherwise this line throws.
            inputWidget.gameObject.SetActive(true);
        }

        /// <summary>
        /// Binds the check button to OnClickCheckNote with the post data and image; only when
        /// normalFlag is true does it also wire the category, access-type and comment-flag buttons.
        /// </summary>
        private void ButtonSwitchType(NotePostData postData, Sprite image = null, OmikujiData omikujiData = null, bool normalFlag = false)
        {
            if(normalFlag) {
                SetNormalButton(postData);
            }

            var checkButtonEvent = new EventDelegate(this, "OnClickCheckNote");
            checkButtonEvent.parameters[0].value = postData;
            checkButtonEvent.parameters[1].value = image;
            EventDelegate.Add(checkButton.onClick, checkButtonEvent);
        }

        /// <summary>
        /// Each handler shares the same post-data object, so choices made in the popups or with the
        /// flag buttons show up directly in what the check and post handlers later use.
        /// </summary>
        private void SetNormalButton(NotePostData postData)
        {
            var categoryButtonEvent = new EventDelegate(this, "OnClickCategory");
            categoryButtonEvent.parameters[0].value = postData;
            EventDelegate.Add(categoryButton.onClick, categoryButtonEvent);
            var accessTypeButtonEvent = new EventDelegate(this, "OnClickAccessType");
            accessTypeButtonEvent.parameters[0].value = postData;
            EventDelegate.Add(accessTypeButton.onClick, accessTypeButtonEvent);

            var commentOffEvent = new EventDelegate(this, "OnClickCommentFlagOff");
            commentOffEvent.parameters[0].value = postData;
            var commentOnEvent = new EventDelegate(this, "OnClickCommentFlagOn");
            commentOnEvent.parameters[0].value = postData;
            EventDelegate.Add(commentFlagButton[0].onClick, commentOffEvent);
            EventDelegate.Add(commentFlagButton[1].onClick, commentOnEvent);
        }

        private void SetCheckButton(NotePostData postData, Sprite image)
        {
            var checkButtonEvent = new EventDelegate(this, "OnClickCheckNote");
            checkButtonEvent.parameters[0].value = postData;
            checkButtonEvent.parameters[1].value = image;
            EventDelegate.Add(checkButton.onClick, checkButtonEvent);
        }

        /// <summary>
        /// Posting from another scene uses the callback stored in ToNoteSceneParam instead of one
        /// passed in, see OnClickPostFromOtherScene.
        /// </summary>
        private void SetPostButton(NotePostData postData, Texture2D image)
        {
            var postButtonEvent = new EventDelegate(this, "OnClickPostFromOtherScene");
            postButtonEvent.parameters[0].value = postData;
            postButtonEvent.parameters[1].value = image;
            postButton.onClick.Add(postButtonEvent);
        }

        /// <summary>
        /// A null data means a new note: category and access type come from the last values saved
        /// by a normal post, or 6 and 1 when no value has been stored yet, and comments start
        /// enabled. Otherwise the note is converted to post data and its text goes back into the
        /// field.
        /// </summary>
        private NotePostData InitNormalData(NoteData data = null)
        {
            NotePostData postData;
            if(data == null) {
                postData = new NotePostData();
                postData.note_type = NoteDefine.NUM_NOTE_TYPE_NORMAL;
                postData.category_id = (uint)PlayerPrefs.GetInt(NoteDefine.PPKEY_CATEGORY, 6);
                postData.access_type = (uint)PlayerPrefs.GetInt(NoteDefine.PPKEY_ACCESS_TYPE, 1);
                postData.comment_flag = Data.NoteDefine.TRUE;
                uiInput.value = string.Empty;
            }else{
                postData = ConvertNoteData.ToPost(data);
                uiInput.value = postData.note_description;
            }
            deleteButton.gameObject.SetActive(data != null);

            // 表示の設定
            categoryLabel.text = Note_RequestHelper.SharedInstance.SetCategoryText(postData.category_id);
            // The placeholder text follows the category, so OnClickCategory passes uiInput to the
            // popup for the same update.
            uiInput.label.text = Note_RequestHelper.SharedInstance.SetLabelByCategory(postData.category_id);
            uiInput.defaultText = Note_RequestHelper.SharedInstance.SetLabelByCategory(postData.category_id);

            accessTypeLabel.text = Note_RequestHelper.SharedInstance.SetAccessTypeText(postData.access_type);
            SetCommentFlagButton(postData.comment_flag);

            return postData;
        }

        /// <summary>
        /// The category is fixed by the boot type; a boot type not listed leaves category_id at its
        /// default value. Only the access type is read from PlayerPrefs, since a category saved by
        /// a normal post would not match the source scene.
        /// </summary>
        private NotePostData SetNoteDataFromOtherScene(NoteBootType bootType)
        {
            NotePostData postData = new NotePostData();
            postData.note_type = NoteDefine.NUM_NOTE_TYPE_NORMAL;
            switch(bootType) {
            case NoteBootType.Closet:            // クローゼット用
                postData.category_id = NoteDefine.ID_CATEGORY_COORDINATE;
                break;
            case NoteBootType.Room:              // モデルルーム用
                postData.category_id = NoteDefine.ID_CATEGORY_ROOM;
                break;
            case NoteBootType.Omikuji:              // おみくじ用
                postData.category_id = NoteDefine.ID_CATEGORY_OMIKUJI;
                break;
            case NoteBootType.Diet:
                postData.category_id = NoteDefine.ID_CATEGORY_GOURMET;
                break;
            case NoteBootType.StepCount:
                postData.category_id = NoteDefine.ID_CATEGORY_SPORTS;
                break;
            }
            postData.access_type = (uint)PlayerPrefs.GetInt(NoteDefine.PPKEY_ACCESS_TYPE, 1);
            postData.comment_flag = Data.NoteDefine.TRUE;
            uiInput.value = string.Empty;

            // Posts from another scene are always new, so there is nothing to delete.
            deleteButton.gameObject.SetActive(false);

            // 表示の設定
            categoryLabel.text = Note_RequestHelper.SharedInstance.SetCategoryText(postData.category_id);
            uiInput.label.text = Note_RequestHelper.SharedInstance.SetLabelByCategory(postData.category_id);
            uiInput.defaultText = Note_RequestHelper.SharedInstance.SetLabelByCategory(postData.category_id);

            accessTypeLabel.text = Note_RequestHelper.SharedInstance.SetAccessTypeText(postData.access_type);
            SetCommentFlagButton(postData.comment_flag);

            return postData;
        }

        /// <summary>
        /// Greeting posts only set the note type and counterpart name when new; the label and flag
        /// widgets of the note form are not touched because the greeting form does not bind them.
        /// </summary>
        private NotePostData InitGreetingData(NoteData data = null)
        {
            NotePostData postData;

            if(data == null) {
                postData = new NotePostData();
                postData.note_type = (uint)NoteDefine.NoteType.Greeting;
                postData.counterpart_user_name = Note_RequestHelper.SharedInstance.otherUserData.name;
                uiInput.value = string.Empty;
            } else {
                postData = ConvertNoteData.ToPost(data);
                uiInput.value = postData.note_description;
            }
            deleteButton.gameObject.SetActive(data != null);

            return postData;
        }

        /// <summary>
        /// The reply is tied to both the note and the parent comment id. The prefilled "to:" line
        /// ends in a newline, which counts toward the under-10 newline limit and the 160-character
        /// limit in IsCommentCollect.
        /// </summary>
        private CommentPostData InitCommentNewData(NoteData noteData, CommentData parent = null)
        {
            var postData = new CommentPostData();
            postData.note_id = noteData.note_id;
            postData.note_type = noteData.note_type;
            postData.parent_comment_id = parent.comment_id;

            uiInput.value = "to:" + parent.user_data.name + "さん\n";

            return postData;
        }

        private CommentPostData InitCommentEditData(NoteData noteData, CommentData commentData = null)
        {
            CommentPostData postData;

            // With no comment given, the post data is built from the note's latest comment
            // instead.
            if(commentData == null) {
                Debug.Log("InitCommentEdit null:"+noteData.latest_comment);
                postData = ConvertNoteData.FromLatestCommentToPost(noteData);
            }else{
                Debug.Log("InitCommentEdit:"+commentData.comment);
                postData = ConvertNoteData.ToPost(commentData);
                postData.note_type = noteData.note_type; // NOT FOUNDを防ぐために
            }
            uiInput.value = postData.comment;

            return postData;
        }

        /// <summary>
        /// Passed as the completion callback to every Note_RequestHelper request, so the form is
        /// destroyed after a post, update or delete.
        /// </summary>
        private void OnClickInputBack()
        {
            Destroy(this.gameObject);
        }
        /// <summary>
        /// Only hides the preview; the form keeps its text and post data so the user can edit and
        /// check again.
        /// </summary>
        private void OnClickPreviewBack()
        {
            previewPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Stops the helper's coroutines first so a pending CreateThumbnail cannot run during the
        /// scene change, then clears the closet and room note state kept in StaticManager once the
        /// fade-in completes and loads the top scene.
        /// </summary>
        private void OnClickExit()
        {
            Note_RequestHelper.SharedInstance.StopAllCoroutines();
            SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() => {
                StaticManager.closetNoteFlag = 0;
                StaticManager.closetNoteAvatarId = 0;
                StaticManager.roomNoteScreenShot = null;
                CLifeSceneManager.LoadTopScene();});
        }

        private void OnClickBackScene()
        {
            SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() => {CLifeSceneManager.LoadPrevScene();});
        }

        /// <summary>
        /// The popup is created under the shared popup panel and gets the label and input so it can
        /// update the category text and placeholder as well as data.
        /// </summary>
        private void OnClickCategory(NotePostData data)
        {
            var prefab = "Prefabs/Note/View_Note_Popup_Category";
            var obj = (GameObject)Instantiate(Resources.Load(prefab), Note_Panel_Object.SharedInstance.popupPanel.transform);
            var popup = obj.GetOrAddComponent<View_Note_Popup_Category>();
            popup.Init(data, categoryLabel, uiInput);
        }

        private void OnClickAccessType(NotePostData data)
        {
            var prefab = "Prefabs/Note/View_Note_Popup_AccessType";
            var obj = (GameObject)Instantiate(Resources.Load(prefab), Note_Panel_Object.SharedInstance.popupPanel.transform);
            var popup = obj.GetOrAddComponent<View_Note_Popup_AccessType>();
            popup.Init(data, accessTypeLabel);
        }

        /// <summary>
        /// Sets 1 directly; SetCommentFlagButton compares the value with NoteDefine.TRUE to choose
        /// sprites.
        /// </summary>
        private void OnClickCommentFlagOn(NotePostData data)
        {
            Debug.Log("OnClickCommentOn");
            data.comment_flag = 1;
            SetCommentFlagButton(data.comment_flag);
        }

        private void OnClickCommentFlagOff(NotePostData data)
        {
            Debug.Log("OnClickCommentOff");
            data.comment_flag = 0;
            SetCommentFlagButton(data.comment_flag);
        }

        /// <summary>
        /// Greeting posts use the comment rule (1 to 160 characters, fewer than 10 newlines); all
        /// other notes allow 1 to 500 characters. On failure an empty field shows the no-text
        /// message, for example an empty greeting gets that instead of the comment error.
        /// </summary>
        private void OnClickCheckNote(NotePostData data, Sprite image)
        {
            var check = (data.note_type == (uint)NoteDefine.NoteType.Greeting) ? IsCommentCollect(uiInput.value) : IsNoteCollect(uiInput.value);
            if(check) {
                // The text is copied into the post data only when it passes, so a failing check
                // leaves the earlier accepted text in data.
                data.note_description = uiInput.value;
                preview.gameObject.SetActive(true);
                preview.Init(data, image);
                previewPanel.gameObject.SetActive(true);
            }else{
                var errorText = (data.note_type == (uint)NoteDefine.NoteType.Greeting) ? Data.NoteDefine.TEXT_COMMENT_INPUT_ERROR : Data.NoteDefine.TEXT_NOTE_INPUT_ERROR;
                var text = (uiInput.value.Length == 0) ? Data.NoteDefine.TEXT_NO_TEXT_INPUT_ERROR : errorText;
                Common.Popup.Show(text, PopupType.OK, 100, -5);
            }
        }

        /// <summary>
        /// Same as OnClickCheckNote but for comment post data with no image; preview here is the
        /// comment list item set during comment Init.
        /// </summary>
        private void OnClickCheckComment(CommentPostData data)
        {
            if(IsCommentCollect(uiInput.value)) {
                data.comment = uiInput.value;
                preview.Init(data);
                preview.gameObject.SetActive(true);
                previewPanel.gameObject.SetActive(true);
            }else{
                var text = (uiInput.value.Length == 0) ? Data.NoteDefine.TEXT_NO_TEXT_INPUT_ERROR : Data.NoteDefine.TEXT_COMMENT_INPUT_ERROR;
                Common.Popup.Show(text, PopupType.OK, 100, -5);
            }
        }

        /// <summary>
        /// Saving category and access type here is what lets InitNormalData restore them for the
        /// next new note.
        /// </summary>
        private void OnClickPostNormalInput(NotePostData data, Action<BaseReceive> didLoad)
        {
            PlayerPrefs.SetInt(NoteDefine.PPKEY_CATEGORY, (int)data.category_id);
            PlayerPrefs.SetInt(NoteDefine.PPKEY_ACCESS_TYPE, (int)data.access_type);

            // The modal is turned on before each request; OnClickInputBack is passed so the form
            // is destroyed when the helper finishes.
            Note_Panel_Object.SharedInstance.modal.IsEnable = true;
            Note_RequestHelper.SharedInstance.NoteAddExecute(data, didLoad, OnClickInputBack);
        }

        private void OnClickPostNormalUpdate(NotePostData data, Action<BaseReceive, bool> didLoad)
        {
            PlayerPrefs.SetInt(NoteDefine.PPKEY_CATEGORY, (int)data.category_id);
            PlayerPrefs.SetInt(NoteDefine.PPKEY_ACCESS_TYPE, (int)data.access_type);

            Note_Panel_Object.SharedInstance.modal.IsEnable = true;
            Note_RequestHelper.SharedInstance.NoteUpdateExecute(data, didLoad, OnClickInputBack);
        }

        private void OnClickPostGreetingInput(NotePostData data, Action<BaseReceive> didLoad)
        {
            Note_Panel_Object.SharedInstance.modal.IsEnable = true;
            Note_RequestHelper.SharedInstance.NoteAddExecute(data, didLoad, OnClickInputBack);
        }

        private void OnClickPostGreetingUpdate(NotePostData data, Action<BaseReceive, bool> didLoad)
        {
            Note_Panel_Object.SharedInstance.modal.IsEnable = true;
            Note_RequestHelper.SharedInstance.NoteUpdateExecute(data, didLoad, OnClickInputBack);
        }

        /// <summary>
        /// Saves only the access type, since the category was fixed by the boot type; the image is
        /// null except for the closet and room cases.
        /// </summary>
        private void OnClickPostFromOtherScene(NotePostData data, Texture2D image)
        {
            PlayerPrefs.SetInt(NoteDefine.PPKEY_ACCESS_TYPE, (int)data.access_type);
            Note_Panel_Object.SharedInstance.modal.IsEnable = true;
            Note_RequestHelper.SharedInstance.NoteAddExecute(data, ToNoteSceneParam.data.GetDidAddNote<BaseReceive>(), OnClickInputBack, image);
        }

        /// <summary>
        /// The delete request only starts when the user confirms with OK; cancel leaves the form as
        /// it is.
        /// </summary>
        private void OnClickDeleteNote(NotePostData data, Action<BaseReceive, bool> didLoad)
        {
            var popup = Common.Popup.Show("このノートを削除します。\n削除すると記事もコメントも\n元に戻せませんがよろしいですか？", PopupType.OK_Cancel, 100, -5);
            popup.OnClickOk +=()=> {
                Note_Panel_Object.SharedInstance.modal.IsEnable = true;
                Note_RequestHelper.SharedInstance.NoteDeleteExecute(data, didLoad, OnClickInputBack);
            };
        }

        private void OnClickPostCommentInput(CommentPostData data, Action<BaseReceive> didLoad)
        {
            Note_Panel_Object.SharedInstance.modal.IsEnable = true;
            Note_RequestHelper.SharedInstance.CommentAddExecute(data, didLoad, OnClickInputBack);
        }

        private void OnClickPostCommentUpdate(CommentPostData data, Action<BaseReceive, bool> didLoad)
        {
            Note_Panel_Object.SharedInstance.modal.IsEnable = true;
            Note_RequestHelper.SharedInstance.CommentUpdateExecute(data, didLoad, OnClickInputBack);
        }

        private void OnClickDeleteComment(CommentPostData data, Action<BaseReceive, bool> didLoad)
        {
            var popup = Common.Popup.Show("このコメントを削除します。\n削除すると元に戻せませんが\nよろしいですか？", PopupType.OK_Cancel, 100, -5);
            popup.OnClickOk +=()=> {
                Note_Panel_Object.SharedInstance.modal.IsEnable = true;
                Note_RequestHelper.SharedInstance.CommentDeleteExecute(data, didLoad, OnClickInputBack);
            };
        }

        /// <summary>
        /// Sprite names are swapped in pairs: with flag TRUE the off button gets "switch_off02" and
        /// the on button "switch_on01", any other value gives the reverse pair.
        /// </summary>
        private void SetCommentFlagButton(uint flag)
        {
            commentFlagButton[0].normalSprite = (flag == Data.NoteDefine.TRUE) ? "switch_off02" : "switch_off01";
            commentFlagButton[1].normalSprite = (flag == Data.NoteDefine.TRUE) ? "switch_on01" : "switch_on02";
        }

        /// <summary>
        /// The check button sprite is picked from the text before surrogates are stripped, then the
        /// stripped text is written back and its length shown against 500.
        /// </summary>
        private void NoteInputValueOnChange()
        {
            if (IsNoteCollect(uiInput.value)) {
                checkButton.normalSprite = "bt_confi01";
            }
            else {
                checkButton.normalSprite = "bt_confi02";
            }
            uiInput.value = CheckSurrogate(uiInput.value);
            countLabel.text = uiInput.value.Length.ToString() + " / 500";
        }

        /// <summary>
        /// Used by the greeting and comment fields, which have no count label; it only updates the
        /// check sprite and strips surrogates.
        /// </summary>
        private void CommentInputValueOnChange()
        {
            if (IsCommentCollect(uiInput.value)) {
                checkButton.normalSprite = "bt_confi01";
            }
            else {
                checkButton.normalSprite = "bt_confi02";
            }
            uiInput.value = CheckSurrogate(uiInput.value);
        }

        /// <summary>
        /// Counts newline characters, not lines: "a\nb\nc" has length 5, without newlines 3, so the
        /// result is 2.
        /// </summary>
        private int CountLine(string s)
        {
            return s.Length - s.Replace("\n", string.Empty).Length;
        }

        /// <summary>
        /// Drops every UTF-16 surrogate code unit, so characters outside the Basic Multilingual
        /// Plane, such as many emoji, vanish entirely: "a😀b" becomes "ab". Characters in that plane
        /// pass through unchanged.
        /// </summary>
        private string CheckSurrogate(string text)
        {
            string checkedText = string.Empty;
            foreach (var c in text) {
                if (!char.IsSurrogate(c)) {
                    checkedText += c;
                }
            }
            return checkedText;
        }

        /// <summary>
        /// Accepts 1 to 500 characters inclusive; length is in UTF-16 code units, and the field has
        /// surrogates removed by the change handler.
        /// </summary>
        private bool IsNoteCollect(string text)
        {
            if (text.Length > 0 && text.Length <= 500) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts 1 to 160 characters with at most 9 newlines, so up to 10 lines of text.
        /// </summary>
        private bool IsCommentCollect(string text)
        {
            if (CountLine(text) < 10 && text.Length > 0 && text.Length <= 160) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Waits two end-of-frame points before rendering the thumbnail camera, so the avatar has
        /// been drawn when the render happens.
        /// </summary>
        private IEnumerator CreateThumbnail(NotePostData postData)
        {
            var cameraThumbnail = Note_Panel_Object.SharedInstance.GetScript<Camera>("Camera");
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            // Renders the camera into a square 1136 by 1136 temporary render texture and reads it
            // back into a CPU-side texture.
            var rt = RenderTexture.GetTemporary(1136, 1136);
            var tex = new Texture2D(1136, 1136, TextureFormat.RGB24, false);
            cameraThumbnail.targetTexture = rt;
            cameraThumbnail.Render();
            RenderTexture.active = rt;
            tex.ReadPixels(new Rect(0, 0, 1136, 1136), 0, 0);
            tex.Apply();

            // Both crops start at x 312, which centres a 512 width in 1136 (312 + 512 + 312), and
            // at y 620 measured from the bottom; the 512 by 400 crop is the preview image and the
            // 512 by 512 crop, reaching y 1132, is what gets posted.
            var cut = new Texture2D(512, 400, TextureFormat.RGB24, false);
            cut.SetPixels(tex.GetPixels(312, 620, 512, 400));
            cut.Apply();

            var send = new Texture2D(512, 512, TextureFormat.RGB24, false);
            send.SetPixels(tex.GetPixels(312, 620, 512, 512));
            send.Apply();

            Debug.Log("send");
            // The camera target and active render texture are reset before the temporary texture
            // is released, and the full-size texture is destroyed once both crops are copied.
            cameraThumbnail.targetTexture = null;
            RenderTexture.active = null;
            RenderTexture.ReleaseTemporary(rt);
            Destroy(tex);

            // Only now do the check and post buttons get handlers for the closet path, using the
            // cropped preview sprite and the square texture to send.
            SetCheckButton(postData, Sprite.Create(cut, new Rect(0, 0, 512, 400), Vector2.zero));
            SetPostButton(postData, send);
        }
	}
}
