/*
 * Wrappers pairing a list-entry GameObject with its script. Init links the script to the
 * controller, stores the entry's index as iconNum and renames the object with that index.
 * ReceiptCount holds two counters that Reset zeroes.
 */
using UnityEngine;

namespace Regist {
	public class ItemSet {
		public GameObject				iObject;
		public DispCoordinateRegist		iScript;

		public void Init(int i, RegistControlScript r)
		{
			iScript			= iObject.GetComponent <DispCoordinateRegist>();
			iScript.rCS		= r;
			iScript.iconNum	= i;
			iObject.name	= "SetReceipt[" + i + "]";
		}
	}

	public class ItemSingle {
		public GameObject		iObject;
		public DispItemRegist	iScript;

		public void Init(int i, RegistControlScript r){
			iScript			= iObject.GetComponent <DispItemRegist>();
			iScript.rCS		= r;
			iScript.iconNum	= i;
			iObject.name	= "ItemReceipt[" + i + "]";
		}
	}

	public class ReceiptCount{
		public int itemSingle;
		public int itemSet;

		public void Reset(){
			itemSingle = 0;
			itemSet = 0;
		}
	}
}
