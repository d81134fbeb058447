/*
 * Pairs a reason id with its label; ReportPopup fills and reads both.
 */
using UnityEngine;

public class ReasonScript : MonoBehaviour {
	public uint reasonId;
	public UILabel reasonLabel;
}
