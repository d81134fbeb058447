/*
 * Draws one quest row and handles its buttons. Quest fills a row through InitContents, which reads
 * the NPC portrait the parent already cached in quest.npcTex, sets the texts and reward icon, and
 * picks one of three states from the achieve and receive flags. It then grows the row to fit a
 * taller name label. A claim goes back through the parent's QuestRewardReceiveExecute, and an NPC
 * tap opens a popup that can load another scene.
 */
using UnityEngine;
using Common;

namespace Quest
{
    public class QuestContents : ViewBase
    {
        public Quest quest;
        public Data.QuestData questData;
        public CommonButton btnContainer;
        public UISprite spriteType;
        public UILabel labelNPCName;
        public CommonButton btnNPC;
        public UI2DSprite spriteNPC;
        public UIDragScrollView btnNPCDrag;
        public UIDragScrollView uiDragScrollView;
        public GameObject iconObjGem;
        public GameObject iconObjCoin;
        public UILabel labelQuestName;
        public UILabel labelCompleteRate;
        public UILabel labelReward;
        public GameObject spriteGet;
        public GameObject spriteGetOff;
        public UILabel labelLimit;
        public Sprite spriteGem;
        public Sprite spriteCoin;

        // Variable for new balloon
        private int m_heightBaseLabel = -1;

        public void InitContents(Data.QuestData qData)
        {
            // The name label's height is read before the new text is set, so ResizeOwnObject can
            // later grow the row by the difference.
            m_heightBaseLabel = this.GetScript<UIWidget>("LabelQuestName").height;
            questData = qData;
            // An empty date_id picks the first category sprite and any other value picks the
            // second; Quest.GetQuestId applies the same test to build the key.
            if (questData.date_id == string.Empty)
            {
                spriteType.spriteName = "img_quest_category01";
            }
            else
            {
                spriteType.spriteName = "img_quest_category02";
            }

            spriteNPC.depth = 1;

            Texture2D npcTex = quest.npcTex[questData.npc_data.npc_id + "_" + questData.npc_data.npc_branch_id];
            Rect rect = new Rect(0, 0, npcTex.width, npcTex.height);
            npcTex.filterMode = FilterMode.Trilinear;
            // The sprite covers the whole texture, with a centre pivot and 1 pixel per unit.
            btnNPC.normalSprite2D = Sprite.Create(npcTex, rect, new Vector2(0.5f, 0.5f), 1f);
            spriteNPC.MakePixelPerfect();
 
            labelNPCName.text = questData.npc_data.name;
            labelQuestName.text = questData.name;
            labelCompleteRate.text = questData.score + "/" + questData.clear_score;

            iconObjGem.gameObject.SetActive(questData.item_type == 3);
            iconObjCoin.gameObject.SetActive(questData.item_type == 4);

            ItemCategoryType type = (ItemCategoryType)questData.item_type;
            switch (type)
            {
                case ItemCategoryType.Gem:
                    labelReward.text = questData.item_count + "ジェム";
                    break;
                case ItemCategoryType.Coin:
                    labelReward.text = questData.item_count + "コイン";
                    break;
                default:
                    labelReward.text =  questData.item_name.Replace("<br>", string.Empty);
                    break;
            }

            // Other reward types take their icon from the first entry of reward_item_list. The
            // icon is downloaded asynchronously and set when the bundle arrives, possibly after
            // this method returns.
            if (type != ItemCategoryType.Gem && type != ItemCategoryType.Coin)
            {
                // ジェム/コイン以外のアイテム
                UI2DSprite spt = this.GetScript<UI2DSprite>("ItemIcon");
                Data.RewardItemData data = questData.reward_item_list[0];
                string url = StaticManager.GetItemImageURL((ItemCategoryType)data.type, data.bundle_version, data.item_id);
                AssetBundleLoader.SharedInstance.Download(
                url, (int)data.bundle_version, (bundle) =>
                {
                    // Ticket textures carry a "ticket_" prefix: item 12 loads "ticket_12_disp",
                    // while other types load "12_disp".
                    string tex_name = (data.type == (int)ItemCategoryType.Ticket)? "ticket_" + data.item_id + "_disp": data.item_id + "_disp";
                    Texture2D tex = bundle.LoadAsset(tex_name) as Texture2D;
                    Rect rect_sht = new Rect(0, 0, tex.width, tex.height);
                    tex.filterMode = FilterMode.Trilinear;
                    spt.sprite2D = Sprite.Create(tex, rect_sht, Vector2.zero);
                });
            }
            else
            {
                // ジェム/コインの画像をここで直接切り替え
                this.GetScript<UI2DSprite>("ItemIcon").sprite2D = (type == ItemCategoryType.Gem)? spriteGem: spriteCoin;
            }

            // There are three states: not achieved (NPC button live, row not claimable), achieved
            // but not received (row claimable, with a deadline text), and received (received stamp
            // only).
            if (questData.achieve_flag == 0)
            {
                // 未クリア
                spriteGet.gameObject.SetActive(false);
                spriteGetOff.gameObject.SetActive(false);
                btnNPC.isEnabled = true;
                btnContainer.enabled = false;
                labelLimit.text = string.Empty;
            }
            else if (questData.receive_flag == 0)
            {
                // クリアしたが報酬受け取り前
                spriteGet.gameObject.SetActive(true);
                spriteGetOff.gameObject.SetActive(false);
                btnNPC.isEnabled = false;
                btnContainer.enabled = true;
                // A limit of 0 shows a red "today" deadline; otherwise the remaining days are
                // shown, for example 3 reads as three days left.
                if (questData.receive_limit_day == 0)
                {
                    labelLimit.text = "[C0C6C9]報酬受取　[-][EB5F5F]今日まで[-]";
                }
                else
                {
                    labelLimit.text = "[C0C6C9]報酬受取　あと" + questData.receive_limit_day + "日[-]";
                }
            }
            else
            {
                // クリアして報酬受け取り後
                spriteGet.gameObject.SetActive(false);
                spriteGetOff.gameObject.SetActive(true);
                btnNPC.isEnabled = false;
                btnContainer.enabled = false;
                labelLimit.text = string.Empty;
            }

            // テーブルに再登録
            gameObject.SetActive(false);
            // The off/on toggle also fires OnEnable, which schedules RepositionRewardLabel.
            gameObject.SetActive(true);

            ResizeOwnObject();
        }

        /// <summary>
        /// The reward label is placed 0.02 s after each enable rather than immediately.
        /// </summary>
        private void OnEnable()
        {
            Invoke("RepositionRewardLabel", 0.02f);
        }

        /// <summary>
        /// Gem and coin rows put the reward label at x 162; other rows put it at x 130.
        /// </summary>
        private void RepositionRewardLabel()
        {
            // Workaround : When the balloon is rearranged, the position of the report of dependence on the number of characters it will change.
            if (questData.item_type == 3 || questData.item_type == 4)
            {
                labelReward.gameObject.transform.SetLocalPositionX(162f);
            }
            else
            {
                labelReward.gameObject.transform.SetLocalPositionX(130f);
            }
        }

	#region Click
//	WWW QuestRewardReceiveExecute
        public void OnClickRewardGet()
        {
            // Flag 0 tells the result handler to use the single-claim message and page rule.
            quest.rewardReceiveFlag = 0;
            quest.QuestRewardReceiveExecute(new string[1]{ quest.GetQuestId(questData) });
        }
        public void OnClickNPC()
        {
            // Shows the quest description with OK and Cancel. Before the player chooses, the
            // garden boot mode is set: from the NPC name when that name is non-empty and the quest
            // name contains "訪問しよう", otherwise Default.
            Popup popup = Popup.Show(questData.description, PopupType.OK_Cancel, 100);

            string npcname = questData.npc_data?.name;
            bool isNeedGardenBootMode = !string.IsNullOrEmpty(npcname) && (questData.name.Contains("訪問しよう"));
            StaticManager.gardenBoot = isNeedGardenBootMode ? Garden.BootModeEx.ToBootMode(npcname) : Garden.BootMode.Default;
            
            popup.OnClickOk += () => {
                // A "StepCount" link requires the step counter to be enabled; otherwise a notice
                // is shown and no scene is loaded.
                if (questData.link == "StepCount" && !Valralix.StepCount.StepCountManager.SharedInstance.IsPermanentEnable){
                    Popup step_count_questbow = Popup.Show("歩数計が有効になっていません。\n設定をご確認ください。", PopupType.OK, 101);
                    return;
                }

                LoadingManager.Instance.FadeIn(() => {

                    // A "Note" link first sets the Note scene to open on the timeline tab; the
                    // link string is then loaded as the scene name.
                    if (questData.link == "Note")
                    {
                        Note.ToNoteSceneParam.data = new Note.NoteParamUser(0, Note.NoteTabType.Timeline);
                    }
                    CLifeSceneManager.LoadScene(questData.link);

                });
            };
        }
        #endregion
        /// <summary>
        /// Points both the row body's drag handler and the NPC button's drag handler at the given
        /// scroll view, so dragging anywhere on the row scrolls the list.
        /// </summary>
        public UIScrollView TargetScrollView
        {
            set {
                uiDragScrollView.scrollView = btnNPCDrag.scrollView = value;
            }
        }

        /// <summary>
        /// Grows the row by the change in the name label's height. The widget height and collider
        /// size grow by that amount, the collider centre moves by half (integer division, so 41
        /// gives 20), and the NPC button and NPC name move down by the full amount.
        /// </summary>
        private void ResizeOwnObject()
        {
            // 以下新吹き出し用
            int resizeAmount = this.GetScript<UIWidget>("LabelQuestName").height - m_heightBaseLabel;

            // If the label height did not change, nothing is adjusted.
            if (Mathf.Approximately(resizeAmount, 0f)) return;
            GetComponent<UIWidget>().height += resizeAmount;

            BoxCollider collider = GetComponent<BoxCollider>();
            collider.size = new Vector3(collider.size.x, collider.size.y + resizeAmount, collider.size.z);
            collider.center = new Vector3(collider.center.x, collider.center.y + resizeAmount / 2, collider.center.z);

            Vector3 tmpVec = this.GetScript<UI2DSprite>("btnNPC").transform.localPosition;
            tmpVec.y -= resizeAmount;
            this.GetScript<UI2DSprite>("btnNPC").transform.localPosition = tmpVec;

            tmpVec = this.GetScript<UILabel>("LabelNPCname").transform.localPosition;
            tmpVec.y -= resizeAmount;
            this.GetScript<UILabel>("LabelNPCname").transform.localPosition = tmpVec;
        }
    }
}
