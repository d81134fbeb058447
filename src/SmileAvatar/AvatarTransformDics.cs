/*
 * Collects named child transforms of an avatar into three lookup tables, and defines the data
 * holders for its items, parts, animation frames and face sprites. The constructor runs once over
 * every active Transform under the given MonoBehaviour, including its own transform. It files each
 * known name under a short key: base body parts, emoticon and effects go into SotaiDic, and arm
 * variants ending in "_1" or "_2" go into their own tables. The variant tables reuse the base arm
 * keys, so one key can pick the same arm part from any set. AvatarItemData holds references to an
 * AvatarPartsData and the other holders but reads only the parts data's depth, once, when it is
 * built.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SmileAvatar
{
    /// <summary>
    /// AvatarPartsのパーツを入れる用のDictionary
    /// </summary>
    public class AvatarTransformDics
    {
        /// <summary>
        /// Body parts use one-letter keys, while emoticon and effect transforms are stored under
        /// their own names.
        /// </summary>
        public Dictionary<string, Transform> SotaiDic { get; } = new Dictionary<string, Transform>();
        public Dictionary<string, Transform> ArmChangeDic1 { get; } = new Dictionary<string, Transform>();
        /// <summary>
        /// Both variant tables use only the keys b, c, d, l, m and n. For example, key "b" gives
        /// upperarml in SotaiDic, upperarml_1 here and upperarml_2 in ArmChangeDic1.
        /// </summary>
        public Dictionary<string, Transform> ArmChangeDic2 { get; } = new Dictionary<string, Transform>();

        public AvatarTransformDics(MonoBehaviour mono)
        {
            // Called without includeInactive, so children whose GameObjects are inactive are not
            // collected and their keys stay absent.
            var array = mono.transform.GetComponentsInChildren<Transform>();
            // Names are matched exactly and case-sensitively, and any other name is skipped.
            // Dictionary.Add throws on a duplicate key, so two children sharing a listed name make
            // the constructor throw.
            foreach (var tra in array)
            {
                // 関係ない場所は飛ばす
                switch (tra.transform.name)
                {
                    case "shadow":    SotaiDic.Add("a", tra); break;
                    case "upperarml": SotaiDic.Add("b", tra); break;
                    case "forearml":  SotaiDic.Add("c", tra); break;
                    case "handl":     SotaiDic.Add("d", tra); break;
                    case "thighl":    SotaiDic.Add("e", tra); break;
                    case "kneel":     SotaiDic.Add("f", tra); break;

                    case "body":      SotaiDic.Add("g", tra); break;
                    case "waist":     SotaiDic.Add("h", tra); break;
                    case "thighr":    SotaiDic.Add("i", tra);break;
                    case "kneer":     SotaiDic.Add("j", tra);break;

                    case "head":      SotaiDic.Add("k", tra); break;
                    case "upperarmr": SotaiDic.Add("l", tra); break;
                    case "forearmr":  SotaiDic.Add("m", tra); break;
                    case "handr":     SotaiDic.Add("n", tra); break;
                    // Keys do not follow the order of the cases: mouth is "o" and eyebrowr is "t".
                    case "eyebrowr":  SotaiDic.Add("t", tra); break;
                    case "eyebrowl":  SotaiDic.Add("s", tra); break;
                    case "eyer":      SotaiDic.Add("r", tra); break;
                    case "eyel":      SotaiDic.Add("q", tra); break;
                    case "nose":      SotaiDic.Add("p", tra); break;
                    case "mouth":     SotaiDic.Add("o", tra); break;

                    case "emoticon":  SotaiDic.Add("emoticon", tra); break;
                    case "effect01":  SotaiDic.Add("effect01", tra); break;
                    case "effect02":  SotaiDic.Add("effect02", tra); break;
                    case "effect03":  SotaiDic.Add("effect03", tra); break;
                    case "effect04":  SotaiDic.Add("effect04", tra); break;
                    case "effect91":  SotaiDic.Add("effect91", tra); break;
                    case "effect92":  SotaiDic.Add("effect92", tra); break;
                    case "effect93":  SotaiDic.Add("effect93", tra); break;
                    case "effect94":  SotaiDic.Add("effect94", tra); break;

                    case "upperarml_1": ArmChangeDic1.Add("b", tra); break;
                    case "forearml_1":  ArmChangeDic1.Add("c", tra); break;
                    case "handl_1":     ArmChangeDic1.Add("d", tra); break;
                    case "upperarmr_1": ArmChangeDic1.Add("l", tra); break;
                    case "forearmr_1":  ArmChangeDic1.Add("m", tra); break;
                    case "handr_1":     ArmChangeDic1.Add("n", tra); break;

                    case "upperarml_2": ArmChangeDic2.Add("b", tra); break;
                    case "forearml_2":  ArmChangeDic2.Add("c", tra); break;
                    case "handl_2":     ArmChangeDic2.Add("d", tra); break;
                    case "upperarmr_2": ArmChangeDic2.Add("l", tra); break;
                    case "forearmr_2":  ArmChangeDic2.Add("m", tra); break;
                    case "handr_2":     ArmChangeDic2.Add("n", tra); break;
                }
            }
        }
    }


    /// <summary>
    /// アニメーションを保持する用の構造体
    /// </summary>
    public class AnimationParts
    {
        /// <summary>
        /// 今表示しているフレーム番号
        /// </summary>
        public int nowFrame;
        /// <summary>
        /// 全フレーム数
        /// </summary>
        public int totalFrame;

        /// <summary>
        /// サイズ（コンストラクターで初期化）
        /// </summary>
        public Sprite[] spS;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="TotalFrame"></param>
        public AnimationParts(int TotalFrame)
        {
            // Starts at 0, the first valid index into spS.
            nowFrame = 0;
            totalFrame = TotalFrame;
            // The array holds exactly TotalFrame empty slots: zero gives an empty array and a
            // negative count throws OverflowException.
            spS = new Sprite[TotalFrame];
        }
    }


    /// <summary>
    /// アバターのアイテム
    /// </summary>
    public class AvatarItemData
    {
        /// <summary>
        /// AvatarItemDataのコンストラクタ
        /// </summary>
        /// <param name="partsName"></param>
        /// <param name="sprite"></param>
        /// <param name="avatarPartsData"></param>
        public AvatarItemData(string partsName, Sprite sprite, AvatarPartsData avatarPartsData)
        {
            PartsName = partsName;
            Sprite = sprite;
            AvatarPartsData = avatarPartsData;

            // A null avatarPartsData throws here. The int depth is copied into a float, so later
            // changes to the parts data's depth do not reach ItemLayer.
            ItemLayer = AvatarPartsData.depth;
        }

        /// <summary>
        /// プロパティ
        /// パーツ名
        /// </summary>
        public string PartsName { get; set; }
        public Sprite Sprite { get; set; }
        /// <summary>
        /// The constructor does not set SpriteR or SpriteS, so they stay null until assigned.
        /// </summary>
        public Sprite SpriteR { get; set; }
        public Sprite SpriteS { get; set; }
        public AvatarPartsData AvatarPartsData { get; set; }
        public float ItemLayer { get; set; }

        /// <summary>
        /// アニメーションを保持する用の構造体
        /// </summary>
        public AnimationParts AnimationParts { get; set; }

        /// <summary>
        /// パーツごとに差し替えを行うため持っておく
        /// </summary>
        public UI2DSprite UI2DSprite { get; set; }

        /// <summary>
        /// 顔のひょうじょーパーツがあったら入れておく
        /// </summary>
        public FaceSasikaeItem FaceSasikaeItem { get; set; }
        /// <summary>
        /// 反転するかどうか
        /// </summary>
        public bool IsFlip { get; set; }
    }

    /// <summary>
    /// アバターパーツデータ
    /// </summary>
    public class AvatarPartsData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="d"></param>
        public AvatarPartsData(int d, int posX, int posY)
        {
            depth = d;
            x = posX;
            y = posY;
        }
        /// <summary>
        /// These fields are public and mutable, and an existing AvatarItemData does not see later
        /// changes to depth.
        /// </summary>
        public int depth;
        public int x;
        public int y;
    }

    /// <summary>
    /// 顔の表情の差し替えに用いる構造体
    /// </summary>
    public class FaceSasikaeItem
    {
        public Dictionary<string, Sprite> sps;
        public Dictionary<string, Sprite> spsR;

        // クラス置き換えは生成されるのを待つようにコンストラクタで生成しているよ
        /// <summary>
        /// AvatarItemCreate.Create()内で生成している
        /// </summary>
        public FaceSasikaeItem()
        {
            // Both tables start empty, so callers can add sprites without a null check.
            this.sps = new Dictionary<string, Sprite>();
            this.spsR = new Dictionary<string, Sprite>();
        }
    }
}
