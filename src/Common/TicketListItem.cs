/*
 * Specializes the base list row for a gacha ticket. Setup fills the three labels from the ticket
 * data, highlights tickets close to expiry and starts a coroutine that loads the ticket's image
 * through SpritePoolManager. The received SpritePool is kept until it is replaced or the row is
 * destroyed, and it is released at either point.
 */
using System;
using System.Collections;

using UnityEngine;

using Data;


namespace Common
{
    /// <summary>
    /// チケットリストのアイテム.
    /// </summary>
    public class TicketListItem : BaseListItem_S1_L3, IPoolReceiver
    {
        /// <summary>
        /// Prefabのパス.
        /// </summary>
        private const string _PREFAB_PATH = "Prefabs/Common/Ticket/TicketListItem";

        /// <summary>
        /// 残り1日未満のアラートに切り替わる日数.
        /// </summary>
        private const int _ALERT_DAYS = 1;


        /// <summary>
        /// スプライトプール設定.
        /// </summary>
        private SpritePool _SpritePool { get; set; }


        /// <summary>
        /// コルーチン一時中断.
        /// </summary>
        public bool IsSuspended { get; set; }


        /// <summary>
        /// 起動時の処理.
        /// </summary>
        private void OnStart()
        {
            this.IsStart = true;
        }

        /// <summary>
        /// 後処理.
        /// </summary>
        void OnDestroy()
        {
            // Releases the pool taken over in the load callback, so the row's hold on it ends with
            // the row.
            if (_SpritePool != null)
            {
                _SpritePool.Release();
            }
            _SpritePool = null;
        }


        /// <summary>
        /// チケットリストのアイテムを表示します.
        /// </summary>
        /// <param name="parent">親.</param>
        /// <returns>表示したアイテム.</returns>
        public static TicketListItem Show(Transform parent)
        {
            var obj = Resources.Load<TicketListItem>(_PREFAB_PATH);
            var clone = Instantiate(obj) as TicketListItem;
            clone.transform.SetParent(parent, false);
            // The loading indicator is created right after instantiation, before Start, so the
            // base Start scales, layers and shows or hides it.
            clone.LoadLoadingRings();
            return clone;
        }

        /// <summary>
        /// チケットリストのアイテムを構成します.
        /// </summary>
        /// <param name="ticket">データ.</param>
        public void Setup(GachaTicketData ticket)
        {
            var expiredDate = ticket.expire_date.UnixToDateTime();
            this.Text1 = ticket.name;
            this.Text2 = ticket.description;
            this.Text3 = expiredDate.ToString("【期限】yyyy年M月d日 H時m分 まで");
            // TimeSpan.Days truncates toward zero, so the alert applies when less than a full day
            // remains or the ticket has already expired. For example, 20 hours left gives 0, while
            // 1 day 3 hours gives 1.
            if ((expiredDate - DateTime.Now).Days < _ALERT_DAYS)
            {
                this.TextColor3 = "eb5f5f".ToColor();
                this.BackgroundColor = "ffe3e4".ToColor();
            }

            this.StartCoroutine(this._Setup(ticket));
        }


        /// <summary>
        /// チケットリストのアイテムを構成します.
        /// </summary>
        /// <param name="ticket">データ.</param>
        /// <returns>IEnumerator.</returns>
        private IEnumerator _Setup(GachaTicketData ticket)
        {
            // A load still in progress keeps IsShowLoading true. This one waits frame by frame,
            // marked as suspended, until that load's callback clears the flag.
            while (this.IsShowLoading)
            {
                this.IsSuspended = true;
                yield return null;
            }
            this.IsShowLoading = true;

            var url = string.Format(
                "{0}ticket/v{1}/ticket_{2}",
                StaticManager.bundleURL,
                ticket.bundle_version,
                ticket.gacha_ticket_id
            );
            var version = (int)ticket.bundle_version;
            var filterMode = FilterMode.Bilinear;

            var spm = SpritePoolManager.Instance;
            spm.Load(
                this,
                url,
                version,
                filterMode,
                (spritePool) =>
                {
                    // A reused row may already hold a pool; that pool is released before the new
                    // one is stored.
                    if (this._SpritePool != null)
                    {
                        this._SpritePool.Release();
                    }
                    this._SpritePool = spritePool;

                    // The icon is looked up in the pool by a key built from the ticket id, and
                    // assigning it runs the base icon fit.
                    this.Icon = spritePool[string.Format("ticket_{0}_disp", ticket.gacha_ticket_id)];

                    // 待ち状態の解除.
                    this.IsSuspended = false;
                    // Clearing IsShowLoading hides the indicator and lets any waiting _Setup
                    // proceed.
                    this.IsShowLoading = false;
                }
            );
        }
    }
}
