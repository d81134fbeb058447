using UnityEngine;

namespace Regist {
	public class PartsHeightButton : MonoBehaviour {
		public uint heightNum; //0==middle, 1==higt, 2==low
	}
}
