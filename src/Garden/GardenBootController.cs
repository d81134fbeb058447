/*
 * Creates and initializes the garden screen from its prefab on Start, and disposes it when this
 * object is destroyed.
 */
namespace Garden
{
	using UnityEngine;

	public class GardenBootController : MonoBehaviour
	{
		private Screen_Garden m_screen;

		public GardenBootController()
		{

		}

		void OnDestroy()
		{
			// Depends on Start having set m_screen first.
			m_screen.Dispose();
		}

		// Use this for initialization
		void Start()
		{
				GameObject screenObj = GameObjectEx.LoadAndCreateObject("Prefabs/Garden/Screen_Garden" , null  );
				m_screen = screenObj.GetComponent<Screen_Garden>();
				m_screen.Init();
		}
	}
}
