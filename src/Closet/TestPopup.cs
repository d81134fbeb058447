/*
 * Passes four times the label's leading two-digit number to the closet's TestMosion.
 */
using UnityEngine;

namespace Closet
{
	public class TestPopup : MonoBehaviour
	{
		public Closet closet;
		public UILabel uiLabel;

		public void OnChangeEvent()
		{
			closet.TestMosion(int.Parse(uiLabel.text.Substring(0,2))*4);
		}
	}
}
