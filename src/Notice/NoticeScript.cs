/*
 * Runs one row of the notice list: NoticeDataSet copies the title, formatted start date and
 * category from infoData into the labels, and tapping the row requests the full notice by info_id.
 * On success the row is marked read in the list controller's read dictionary, which is saved at
 * once, and the notice opens in a NoticePopup in list mode. The controller's LoadingPanel stays
 * visible from the request until success or failure.
 */
using UnityEngine;
using Data;
using Common;
using TimeStamp = Note.TimeStamp;

namespace Notice {
    public class NoticeScript : MonoBehaviour {
        public NoticeControlScript nCS;
        public InfoData infoData;
        public UILabel title;
        public UILabel date;
        public UILabel category;
        public GameObject newIcon;
        public GameObject readSprite;

        public NoticeType noticeType;
        public ShowIn showIn;

        public void NoticeDataSet()
        {
            title.text = infoData.title;
            date.text = TimeStamp.TimeStampSet(infoData.start_date);
            category.text = infoData.category_name;
        }

        public void OnClickOpenButton()
        {
            this.RequestInfoGet();
        }

        public void RequestInfoGet()
        {
            var sendDat = new InfoGetSend();
            sendDat.info_id = infoData.info_id;

            var client = new WWWClient(this, StaticManager.URL_INFO_GET, false);

            client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendDat));
            client.OnDone = GetInfoGet;
            client.OnFail = (WWW wwwError) => { nCS.LoadingPanel.SetActive(false); Common.Popup.Show(wwwError.error, PopupType.OK); };
            client.OnDisposed = () => { };

            nCS.LoadingPanel.SetActive(true);
            client.Request();
        }
        public void GetInfoGet(WWW www)
        {
            var data = Common.WWWEncryption.DecryptWWW<InfoGetReceive>( www.text, true );
            if( data.result == StaticManager.WWW_STATUS_SUCCESS ) {
                this.readSprite.SetActive( false );

                // Adds the notice only if it is absent, because Dictionary.Add throws on a
                // duplicate key.
                if (!nCS.noticeReadDictionary.ContainsKey( infoData.info_id ))
                    nCS.noticeReadDictionary.Add( infoData.info_id, infoData.end_date );

                nCS.NoticeReadDictionarySave();

                var infoDatas = new InfoData[ 1 ];
                infoDatas[ 0 ] = data.info_data;
                NoticePopup.Show ( infoDatas, ShowIn.list );
                nCS.LoadingPanel.SetActive(false);
            } else {
                nCS.LoadingPanel.SetActive(false);
                Common.Popup.Show(data.message, PopupType.OK);
            }
        }
    }
}
