/*
 * Fills a gacha category page inside a scroll view. InitScrollArea reads the category, theme and
 * ticket wallet from the category list data and loads images from the given AssetBundle. It then
 * lays out, top to bottom, a sale-term banner, a sample picture, a column of draw buttons, the
 * item grid and an attention block. Calling it again first destroys the sprites and buttons the
 * previous call made and hands the item cells back through Gacha.ReturnItemDisp. Button clicks
 * come back through four events raised with this ScrollArea as sender. The stored gacha data and
 * ticket names describe the draws behind those events.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using System;
using Data;
using System.Linq;


namespace Gacha
{
    public class ScrollArea : MonoBehaviour
    {
        public Gacha gacha;
        public UIScrollView uIScrollView;
        public UISprite spriteTerm;
        public UILabel labelTerm;
        public UILabel labelBtnOneInfo;
        public UILabel labelOnePriceD;
        public UILabel labelOnePriceN;
        public UILabel labelBtnElevenInfo;
        public UILabel labelElevenPrice;
        public UI2DSprite spriteSample;
        public GameObject dispArea;

        public UILabel labelItemList;
        public UIGrid itemGrid;
        /// <summary>
        /// Cells borrowed from gacha during the last InitScrollArea call, handed back on the next
        /// call.
        /// </summary>
        private List<ItemDisp> tmpItemDisp;

        /// <summary>
        /// Main item sprites created in the last call, keyed by type and item id, and destroyed on
        /// the next call.
        /// </summary>
        public Dictionary<string, Sprite> tmpSprites;

        public Dictionary<string, Sprite> tmpSpritesAnim;

        public GameObject attention;

        // チケットガチャとジェムガチャで型が違うので、型は気にしない、必要な時はCastするという感じで、、
        private List<MonoBehaviour> _GachaButtonList { get; set; } = new List<MonoBehaviour>();
        public event EventHandler OnClickGemOne;
        public event EventHandler OnClickGemEleven;
        public event EventHandler OnClickTicketNormal;
        public event EventHandler OnClickTicketRarity3;

        private Data.ShopGachaData shopGachaDataOne;
        public Data.ShopGachaData ShopGachaDataOne { get { return shopGachaDataOne; } }
        private Data.ShopGachaData shopGachaDataEleven;
        public Data.ShopGachaData ShopGachaDataEleven{ get { return shopGachaDataEleven; } }

        public Data.TicketGachaData TicketGachaDataRarity3 { get; private set; }=null;
        public Data.TicketGachaData TicketGachaDataNormal { get; private set; } = null;

        public string TicketNameRarity3 { get; private set; }=null;
        public string TicketNameNormal { get; private set; } = null;
        
        // Use this for initialization
        void Start()
        {

        }

        public void InitScrollArea(int categoryIndex, ShopGachaGetCategoryListReceive data,AssetBundle bundle)
        {
            var themeData=data.shop_gacha_theme_data;
            ShopGachaCategoryData shopGachaCategoryData = data.shop_gacha_category_list[categoryIndex];
            // The wallet's ticket list; the name lookups and button counts below match its entries
            // by gacha_ticket_id, and a name stays null when no entry matches.
            var tickets=data.gacha_ticket_wallet_data.gacha_ticket_list;
            var ticketIdFree = themeData.free_gacha_ticket_id;
            var ticketIdRarity3 = themeData.rarity_3_gacha_ticket_id;
            var ticketIdPaid = themeData.paid_gacha_ticket_id;

            // レアリティ3用チケット
            TicketNameRarity3 = tickets.FirstOrDefault(x => x.gacha_ticket_id == ticketIdRarity3)?.name;
            // 通常用チケット
            TicketNameNormal = tickets.FirstOrDefault(x => x.gacha_ticket_id == ticketIdFree || x.gacha_ticket_id == ticketIdPaid)?.name;
            
            // The first call only creates the containers; later calls destroy the animation, item
            // and sample sprites from the previous call and give the cells back before building
            // new ones.
            if (tmpItemDisp == null)
            {
                tmpItemDisp = new List<ItemDisp>();
                tmpSprites = new Dictionary<string, Sprite>();
            }
            else
            {
                for (int i = 0; i < tmpItemDisp.Count; i++)
                {
                    if (tmpItemDisp[i].dispSpAnim != null)
                    {
                        foreach (var anim in tmpItemDisp[i].dispSpAnim)
                        {
                            Destroy(anim);
                        }
                    }
                    gacha.ReturnItemDisp(tmpItemDisp[i]);
                }
                tmpItemDisp.Clear();
                foreach (var sp in tmpSprites.Values)
                {
                    Destroy(sp);
                }
                tmpSprites.Clear();
                if (spriteSample.sprite2D != null)
                {
                    Destroy(spriteSample.sprite2D);
                }
            }
            
            DateTime start = themeData.start_date.UnixToDateTime();
            DateTime end = themeData.end_date.UnixToDateTime();
            // A span of 730 days or more hides the term banner, while a 30-day sale shows its end
            // time in the label format below.
            TimeSpan span = end - start;
            //2年以上は期間固定
            if (2 * 365 <= span.TotalDays)
            {
                spriteTerm.gameObject.SetActive(false);
                labelTerm.text = string.Empty;
            }
            else
            {
                spriteTerm.gameObject.SetActive(true);
                labelTerm.text = end.ToString("販売期限  yyyy年M月d日  H時m分まで");
            }

            //
            // 動的生成-サンプル
            //
            spriteSample.sprite2D = CreateSprite(bundle.LoadAsset("sample_" + shopGachaCategoryData.shop_gacha_category_id) as Texture2D);
            // The sample sprite just built from the asset "sample_" plus the category id, for
            // example "sample_0001", is filtered bilinearly and sized to its native pixels here.
            spriteSample.MakePixelPerfect();
            
            //
            // 動的生成-GachaButtons
            //
            // 以前のガチャボタン生成物を削除
            foreach (var disp in _GachaButtonList) {
                if (disp != null) {
                    Destroy(disp.gameObject);
                }
            }
            _GachaButtonList.Clear();

            // Buttons stack downward from -400 in steps of 170: three buttons sit at -400, -570
            // and -740, leaving btnPos at -910.
            var btnPos = -400;
            foreach(var ticketGacha in shopGachaCategoryData.ticket_gacha_list) {
                
                // Rarity-3 ticket gachas count wallet entries with the rarity-3 ticket id, and
                // other ticket gachas count free and paid entries together. The gacha data is
                // stored even for a zero count, but a button is made only for a positive count.
                if(ticketGacha.rarity==3) {
                    TicketGachaDataRarity3 = ticketGacha;

                    // 送信されたチケットのうち、レアリティ3対象のもの
                    var count = tickets.Count(x => x.gacha_ticket_id == ticketIdRarity3);
                    if (0 < count) {
                        // ガチャボタン（チケット）の生成
                        GachaButtonTicket button = GachaButtonTicket.Show(this.transform, GachaButtonTicket.Type.Rarity3);
                        button.transform.SetLocalPositionY(btnPos);
                        btnPos -= 170;
                        button.Setup(ticketGacha.description, count,ticketIdRarity3,1);
                        button.Click += _OnClickGachaButton_TicketRarity3;
                        _GachaButtonList.Add(button);
                    }
                }else {
                    TicketGachaDataNormal = ticketGacha;

                    // 送信されたチケットのうち、それ以外（無料・購入分チケット）のもの
                    var count = tickets.Count(x => x.gacha_ticket_id == ticketIdFree || x.gacha_ticket_id == ticketIdPaid);
                    if (0 < count) {
                        // ガチャボタン（チケット）の生成
                        GachaButtonTicket button = GachaButtonTicket.Show(this.transform, GachaButtonTicket.Type.Normal);
                        button.transform.SetLocalPositionY(btnPos);
                        btnPos -= 170;
                        // The normal button loads its icon with the free ticket id even when the
                        // count includes paid tickets, and the bundle version passed is always 1.
                        button.Setup(ticketGacha.description, count, ticketIdFree, 1);
                        button.Click += _OnClickGachaButton_TicketNormal;
                        _GachaButtonList.Add(button);
                    }
                }
            }

            foreach(var gemGacha in shopGachaCategoryData.shop_gacha_list) {
                // A gacha_count of 1 makes the single-draw button, which shows sell_price. Any
                // other count makes the multi-draw button, which shows normal_price for both
                // values, so its strike label stays empty.
                if (gemGacha.gacha_count == 1) {
                    shopGachaDataOne = gemGacha;
                    // ガチャボタン（ジェム）の生成
                    GachaButtonGem button = GachaButtonGem.Show(this.transform,GachaButtonGem.Type.One);
                    button.Description  = gemGacha.description;
                    button.Price        = (int)gemGacha.sell_price;
                    // DefaultPrice is assigned after Price because the strike label compares
                    // against the stored price only when DefaultPrice changes.
                    button.DefaultPrice = (int)gemGacha.normal_price;
                    button.transform.SetLocalPositionY(btnPos);
                    btnPos -= 170;
                    button.Click += _OnClickGachaButton_GemOne;
                    _GachaButtonList.Add(button);
                } else {
                    shopGachaDataEleven = gemGacha;
                    // ガチャボタン（ジェム）の生成
                    GachaButtonGem button = GachaButtonGem.Show(this.transform,GachaButtonGem.Type.Eleven);
                    button.transform.SetLocalPositionY(btnPos);
                    button.Description  = gemGacha.description;
                    button.Price        = (int)gemGacha.normal_price;  // 通常価格表示
                    button.DefaultPrice = (int)gemGacha.normal_price;
                    btnPos -= 170;
                    button.Click += _OnClickGachaButton_GemEleven;
                    _GachaButtonList.Add(button);
                }
                
            }

            // The item area starts 50 above the next free slot: after three buttons, -910 becomes
            // -860.
            btnPos += 50;
            dispArea.transform.SetLocalPositionY(btnPos);
            labelItemList.text = "アイテムリスト(全" + shopGachaCategoryData.gacha_item_list.Length + "種)";

            //
            // 動的生成-Items
            //

            for (int i = 0; i < shopGachaCategoryData.gacha_item_list.Length; i++) {

                ItemDisp disp = gacha.BorrowItemDisp();
                itemGrid.AddChild(disp.gameObject.transform);
                Sprite createSprite = new Sprite();

                // typeの値を見て読み込むアセット名を決める
                string spriteName = string.Empty;
                // Pieces use the "a_" prefix and other item types "i_", so a Piece with item_id 12
                // loads "a_12_disp_l".
                if (shopGachaCategoryData.gacha_item_list[i].type == (uint)GachaItemType.Piece)
                {
                    spriteName = "a_" + shopGachaCategoryData.gacha_item_list[i].item_id + "_disp_l";
                } else
                {
                    spriteName = "i_" + shopGachaCategoryData.gacha_item_list[i].item_id + "_disp_l";
                }

                createSprite = CreateSprite(bundle.LoadAsset(spriteName) as Texture2D, true);
                disp.InitDisp(shopGachaCategoryData.gacha_item_list[i], createSprite);
                disp.dispSpAnim = new List<Sprite>();

                // Frames are probed only when "_0" exists, and only for indices 0 to 19; missing
                // indices are skipped, so frames 0, 1 and 3 give a three-sprite list.
                if (bundle.Contains(spriteName + "_0"))
                {
                    for (int j = 0; j < 20; j++)
                    {
                        if (bundle.Contains(spriteName + "_" + j))
                        {
                            disp.dispSpAnim.Add(CreateSprite(bundle.LoadAsset(spriteName + "_" + j) as Texture2D, true));
                        }
                    }
                    disp.spriteAnime.SetActive(true);
                }
                else
                {
                    disp.spriteAnime.SetActive(false);
                }

                // The key joins the type number and the item id, so type 1 with id 12 becomes
                // "112"; Dictionary.Add throws if that key is already present.
                tmpSprites.Add(shopGachaCategoryData.gacha_item_list[i].type.ToString() + shopGachaCategoryData.gacha_item_list[i].item_id, createSprite);
                //ドラッグも親のスクロールビューへ伝える
                disp.uiDragScrollView.scrollView = uIScrollView;
                tmpItemDisp.Add(disp);
            }

            // The attention block is placed 450 below the last cell's local y, counted from the
            // item area position; an empty item list makes the index -1 and throws.
            btnPos += Mathf.RoundToInt(tmpItemDisp[tmpItemDisp.Count - 1].gameObject.transform.localPosition.y) - 450;
            attention.transform.SetLocalPositionY(btnPos);
            itemGrid.Reposition();
            uIScrollView.ResetPosition();
        }

        /// <summary>
        /// Wraps the whole texture in a sprite pivoted at its centre, with one pixel per unit and a
        /// full-rect mesh. pFlag sets point filtering on the texture itself, otherwise bilinear.
        /// The asset must load as a Texture2D, since a failed cast gives null and tex.width then
        /// throws.
        /// </summary>
        private Sprite CreateSprite(Texture2D tex, bool pFlag = false)
        {
            //new Sprite用のRectクラスを定義
            Rect spriteRect = new Rect(0f, 0f, tex.width, tex.height);
            //スプライトにアタッチするテクスチャを変数に入れ替え
            if (pFlag)
            {
                tex.filterMode = FilterMode.Point;
            }
            else
            {
                tex.filterMode = FilterMode.Bilinear;
            }
            //Spriteを生成
            return Sprite.Create(tex, spriteRect, new Vector2(0.5f, 0.5f), 1f, 1, SpriteMeshType.FullRect);
        }
        
        // チケット
        private void _OnClickGachaButton_TicketRarity3(object sender, EventArgs e) {
            // Each relay raises its own event with this ScrollArea as sender rather than the
            // clicked button, and does nothing when no handler is attached.
            if (this.OnClickTicketRarity3 == null) {
                return;
            }
            this.OnClickTicketRarity3(this, EventArgs.Empty);
        }
        private void _OnClickGachaButton_TicketNormal(object sender, EventArgs e) {
            if (this.OnClickTicketNormal == null) {
                return;
            }
            this.OnClickTicketNormal(this, EventArgs.Empty);
        }
        
        // ジェム
        private void _OnClickGachaButton_GemOne(object sender, EventArgs e) {
            if (this.OnClickGemOne == null) {
                return;
            }
            this.OnClickGemOne(this, EventArgs.Empty);
        }
        private void _OnClickGachaButton_GemEleven(object sender, EventArgs e) {
            if (this.OnClickGemEleven == null) {
                return;
            }
            this.OnClickGemEleven(this, EventArgs.Empty);
        }
    }
}
