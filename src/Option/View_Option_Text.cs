/*
 * Text display view holding two child panels that Awake finds and hides. TextWidget shows any
 * title and text through SetOtherText. TextWidget2 shows a built-in rules and manners guide
 * through SetRuleAndMannerText. Each setter fills its labels, activates its panel and resets the
 * scroll view so reading starts at the top. CreateView wires the Back and Exit buttons of both
 * panels to the same handlers, so Awake must have run before it.
 */
using UnityEngine;
using System;

using Common;

namespace Option
{
	public class View_Option_Text : ViewBase, IViewOption
	{ 
		//-------------------------------
		//プライベートメンバ
		//-------------------------------	
		ViewBase m_viewBaseWidget;
		/// <summary>
		/// This second panel is used only for the built-in guide text.
		/// </summary>
		ViewBase m_viewBaseWidget2;
		
		Action m_didTapBack;
		
		public void CreateView( Action didBack )
		{
			m_didTapBack = didBack;
			
			// Each panel has its own Back and Exit buttons, looked up through that panel's
			// ViewBase.
			EventDelegate.Add( m_viewBaseWidget.GetScript<CommonButton>( "BackButton" ).onClick, DidTapBack);
			EventDelegate.Add( m_viewBaseWidget.GetScript<CommonButton>( "ExitButton" ).onClick, DidTapClose);
			
			EventDelegate.Add( m_viewBaseWidget2.GetScript<CommonButton>( "BackButton" ).onClick, DidTapBack);
			EventDelegate.Add( m_viewBaseWidget2.GetScript<CommonButton>( "ExitButton" ).onClick, DidTapClose);
		}
		
		//ルール&マナー入力
		public void SetRuleAndMannerText()
		{
			m_viewBaseWidget2.GetScript<UILabel>("Label").text="ルールとマナー";
			
			m_viewBaseWidget2.GetScript<UILabel>("TitleLabel").text="＜チョコッとライフのマナーガイド＞";
			// The guide uses NGUI [b]...[/b] bold markup for headings and key lines.
			m_viewBaseWidget2.GetScript<UILabel>("TextLabel").text="" +
				"\n" +
				"チョコッとライフは、みんなと一緒に暮らす世界。\n" +
				"だから、ひとり一人の「マナー」が大切になります。\n" +
				"みんなで守ってほしいマナーなどをご紹介しますので、\n" +
				"チョコッとライフのステキな暮らしにご協力ください。\n" +
				"\n" +
				"[b]————————————————————\n" +
				"■個人情報について\n" +
				"————————————————————[/b]\n" +
				"\n" +
				"[b]◇自分のメールアドレスやLINEのIDなどを気軽に教えたり、聞いたりしない[/b]\n" +
				"\n" +
				"自分や他の人の個人を特定する情報（本名、電話番号、メールアドレス、住所、LINEなど他社SNSのID、学校名がわかる情報など）を公開してはいけません。\n" +
				"また、知らない人から個人を特定する情報を聞かれても、絶対に教えてはいけません。\n" +
				"\n" +
				"◇[b]パスワードなどは、しっかり自分で管理する[/b]\n" +
				"\n" +
				"チョコッとライフの引継ぎコードやパスワードなどは、\n" +
				"絶対に他の人に教えないでください。\n" +
				"アカウントを乗っ取られてしまう危険性があります。\n" +
				"\n" +
				"◇[b]チョコッとライフでの「個人情報」って何？[/b]\n" +
				"\n" +
				"・本名\n" +
				"・電話番号\n" +
				"・メールアドレス\n" +
				"・住所\n" +
				"・学校名、会社名\n" +
				"・口座番号\n" +
				"・ログインID／パスワード（他社サービス含む）\n" +
				"・その他、個人を特定できる情報\n" +
				"\n" +
				"⇒これらの個人を特定できてしまう情報は自分で公開してもいけませんし、知らない人に教えてもいけません。\n" +
				"悪用されたら、様々なトラブルの原因になりますので、自分でしっかりと管理しましょう。\n" +
				"\n" +
				"[b]————————————————————\n" +
				"■ノートやトークの書き込みについて\n" +
				"————————————————————[/b]\n" +
				"\n" +
				"◇[b]他の人がイヤな気持ちになるような書き込みはしない[/b]\n" +
				"\n" +
				"ノートの記事・コメントやトークなどは、チョコッとライフを利用しているたくさんの人たちが読んでいます。そのことをよく考えて書き込みする時の言葉には十分気をつけましょう。\n" +
				"\n" +
				"※ユーザー同士のトラブルの場合、チョコッとライフ事\n" +
				"　務局は解決のお手伝いをすることができません。\n" +
				"　（一切関与いたしません）\n" +
				"\n" +
				"◇[b]他の人が作ったものを載せるのは、許可が必要[/b]\n" +
				"\n" +
				"「好きなミュージシャンの歌詞を自分のノートに載せてしまった」など、他の人がつくった歌詞などは、本人の許可なくノートに載せてはいけません。自分が作ったものであればノートなどに掲載しても問題ありません。\n" +
				"\n" +
				"◇[b]コミュニケーションは、まず相手を確かめましょう[/b]\n" +
				"\n" +
				"チョコッとライフでは、同じニックネームの人が存在することがあります。\n" +
				"トークで話したり、ノートでコミュニケーションをとる前に、必ず相手を確かめましょう。\n" +
				"\n" +
				"◇[b]疑わしい外部サービスには訪問させない、訪問しない[/b]\n" +
				"\n" +
				"「このサイト（アプリ）に登録するとお金が稼げるよ」などの情報は絶対に書き込んではいけません。\n" +
				"また、もしそのような書き込みを見ても、リンク先\n" +
				"（URL）を訪問しないようにしましょう。\n" +
				"\n" +
				"※自分の利益となる広告宣伝活動などの「商用利用」は\n" +
				"　利用規約の違反となります。\n" +
				"\n" +
				"[b]————————————————————\n" +
				"■アプリの遊び方について\n" +
				"————————————————————[/b]\n" +
				"\n" +
				"◇[b]アプリのシステムなどを悪用して、不正な動作をさせてはいけません[/b]\n" +
				"\n" +
				"アプリのシステムなどを改造したり、システムの不具合などを利用してゲームの結果を不正に操作してはいけません。\n" +
				"利用規約への違反となる行為が確認された場合、アカウント停止の処分の対象となります。" +
				"" +
				"";
			
			m_viewBaseWidget2.gameObject.SetActive(true);
			// The panel is activated first because GetComponentInChildren skips inactive objects
			// by default, so this finds the scroll view of a visible panel.
			GetComponentInChildren<UIScrollView>().ResetPosition();
		}
		
		public void SetOtherText(string strTitle, string text)
		{
			m_viewBaseWidget.GetScript<UILabel>("Label").text=strTitle;
			
			m_viewBaseWidget.GetScript<UILabel>("TextLabel").text = text;
			
			
			m_viewBaseWidget.gameObject.SetActive(true);
			// The same ordering applies here: the panel is activated before its scroll view is
			// looked up and reset.
			GetComponentInChildren<UIScrollView>().ResetPosition();
		}
		
		public void DidTapClose()
		{ 
			// Closing fades out and loads the top scene, then disposes this view.
			LoadingManager.Instance.FadeIn( CLifeSceneManager.LoadTopScene );
			
			Dispose();
		}
		
		public void DidTapBack()
		{ 
			if( m_didTapBack != null )
			{
				m_didTapBack();
			}
			
			Dispose();
		}
		
		void Awake()
		{
			// GetOrAddComponent attaches a ViewBase to each widget when it has none, so GetScript
			// can be called on each panel.
			m_viewBaseWidget	= GetScript<UIWidget>("TextWidget").gameObject.GetOrAddComponent<ViewBase>();
			m_viewBaseWidget2	= GetScript<UIWidget>("TextWidget2").gameObject.GetOrAddComponent<ViewBase>();
			
			// Both panels stay hidden until one of the setters fills and shows it.
			m_viewBaseWidget.gameObject.SetActive(false);
			m_viewBaseWidget2.gameObject.SetActive(false);
		}
		
	}
}
