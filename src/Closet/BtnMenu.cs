/*
 * Fades out and loads the scene selected by btnIdx.
 */
namespace Closet {
    using UnityEngine;

    public class BtnMenu : MonoBehaviour {
        //0：ガチャ
        //1：ショップ
        //2： ブティック
        public int btnIdx;

        //各シーンへ
        public void OnClickEvent() {
            // Each case starts the fade and loads its scene from the fade's callback; a btnIdx
            // outside 0 to 2 does nothing.
            switch (this.btnIdx) {
                case (0): Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.FadeIn(() => { Common.CLifeSceneManager.LoadScene("Gacha"); }); break;
                case (1): Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.FadeIn(() => { Common.CLifeSceneManager.LoadScene("Shop"); }); break;
                case (2): Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.FadeIn(() => { Common.CLifeSceneManager.LoadScene("SystemTrade"); }); break;
            }
        }
    }
}
