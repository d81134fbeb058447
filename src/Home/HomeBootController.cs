/*
 * Starts the home screen in steps: it requests step counting, then creates the currency bar, then
 * loads and initializes the home screen prefab. Each step runs only inside the success callback of
 * the one before. A failure at either step stops the chain and nothing is shown. When this object
 * is destroyed, it disposes the screen if one was created.
 */
using Common.Purchase;
using StepCount;
using UnityEngine;

namespace Home
{
    public class HomeBootController : MonoBehaviour
    {
        private Screen_Home m_screen = null;

        private void OnDestroy()
        {
            if( m_screen != null )
            {
                m_screen.Dispose();
            }
        }

        private void Start()
        {
            StepCountRequest.Create(
                bSuccess =>
                {
                    if( false == bSuccess )
                    {
                        Debug.LogError( "[HomeBootController] Start Error!! : StepCountRequest Create failed." );
                        return;
                    }

                    CurrencyBar.Create( BarViewMode.Default, BarViewAnchorType.CenterTop,
                    bSuccess2 =>
                    {
                        if( false == bSuccess2 )
                        {
                            // Here a failure returns with no log, unlike the step count failure
                            // above.
                            return;
                        }

                        GameObject obj = GameObjectEx.LoadAndCreateObject( "Prefabs/Home/Screen_Home", null );
                        m_screen = obj.GetComponent< Screen_Home >();
                        m_screen.Init();

                        return;
                    } );

                    return;
                } );
        }
    }
}
