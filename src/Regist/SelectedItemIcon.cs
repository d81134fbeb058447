/*
 * Stores the icon index chosen per avatar category; -1 means nothing is chosen, which
 * DispItemRegist checks before clearing the old icon's frame.
 */
using UnityEngine;

namespace Regist {
	public class SelectedItemIcon {
		public int set;

		public int skin;
		public int eye;
		public int eyebrow;
		public int nose;
		public int mouth;
		public int ear;
		public int cheek;
		public int paint;
		public int mole;
		public int mustache;

		//最初期タグはセットされている前提なので、そのままスタート　最初はアイテムを選択していない状態にしたいものだけ-1にする
		public SelectedItemIcon () {
			set		= 0;
			skin	= 0;
			eye		= 0;
			eyebrow	= 0;
			nose	= 0;
			mouth	= 0;
			ear		= 0;
			cheek	= -1;
			paint	= -1;
			mole	= -1;
			mustache= -1;
		}
	}
}
