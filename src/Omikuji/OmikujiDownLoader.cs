/*
 * Wraps the fortune server calls and the sound-effect bundle download. OmikujiInfoGet and
 * OmikujiDrawExecute each send an encrypted request and keep the decrypted reply in
 * omikujiDrawExecuteReceive, so after either callback the screen reads today's state or the latest
 * draw from that one field. LoadSE is a coroutine that fills omikujiSE from an asset bundle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Data;
using Common;
using System.Security.Cryptography;

namespace Omikuji {
public class OmikujiDownLoader : ViewBase
{
    private const int SEVersion = 1;  // web上のフォルダ名で使用するので手動で定義しています

	public Dictionary<string, AudioClip> omikujiSE { get; private set; }
    public OmikujiDrawExecuteReceive omikujiDrawExecuteReceive;

    // おみくじを取得する前準備
    public void OmikujiInfoGet(Action<OmikujiGetReceive> didLoad)
	{
		var send = new OmikujiGetSend();  // 送信情報
        var client = new WWWClient( this, StaticManager.URL_OMIKUJI_GET, false );  // http送信用変数
        client.AddData( "crypt", Common.WWWEncryption.EncryptWWW( send ) );  // 暗号化したものを送信
		client.OnDone = (www) =>
		{
            var receiveData = Common.WWWEncryption.DecryptWWW<OmikujiGetReceive>( www.text, true );  // 復号化情報
            // The state reply is repackaged as a draw-result object, and fields it does not carry,
            // such as coin_gain_data, are left unset.
            omikujiDrawExecuteReceive = new OmikujiDrawExecuteReceive();
            omikujiDrawExecuteReceive.omikuji_data = new OmikujiData();
            omikujiDrawExecuteReceive.omikuji_data = receiveData.omikuji_data;
            omikujiDrawExecuteReceive.speech = receiveData.speech;
            didLoad( receiveData );
		};
		client.Request();
	}

    // おみくじを実行して結果を取得する
    public void OmikujiDrawExecute( Action<OmikujiDrawExecuteReceive> didLoad )
    {
        var sendDat = new OmikujiDrawExecuteSend();
        var client = new WWWClient( this, StaticManager.URL_OMIKUJI_DRAW_EXECUTE, false );
        client.AddData( "crypt", Common.WWWEncryption.EncryptWWW( sendDat ) );
        client.OnDone = ( www ) =>
        {
            var receiveData = Common.WWWEncryption.DecryptWWW< OmikujiDrawExecuteReceive >( www.text, true );
            omikujiDrawExecuteReceive = receiveData;
            didLoad( receiveData );
        };
        client.Request();
    }

	///
	// バンドルダウンロード
	///

    public System.Collections.IEnumerator LoadSE()
	{
		omikujiSE = new Dictionary<string, AudioClip>();
        string url = StaticManager.bundleURL + "event/v" + SEVersion + "/eventse";
        // Unity takes the bundle from its cache unless SEVersion changes, which also changes the
        // folder in the URL.
        using (WWW www = WWW.LoadFromCacheOrDownload(url, SEVersion))
		{
            while (!www.isDone)
            {
                yield return www;
            }
            if (www.error == null)
            {
                AssetBundle bundle = www.assetBundle;
                var assetNames = bundle.GetAllAssetNames();
                foreach (var assetName in assetNames)
                {
                    var clip = bundle.LoadAsset(assetName) as AudioClip;
                    // Keys are file names without the folder or ".wav", so "assets/se/bell.wav"
                    // becomes "bell".
                    var name = assetName.Substring(assetName.LastIndexOf("/") + 1, assetName.Length - assetName.LastIndexOf("/") - 1);
                    omikujiSE.Add(name.Replace(".wav", string.Empty), clip);
                }
                // Unload(false) frees the bundle but keeps the clips already stored in omikujiSE.
                bundle.Unload(false);
            }
            else
            {
                UnityEngine.Debug.Log(www.error + " : " + url);
            }
		}
	}
}
}
