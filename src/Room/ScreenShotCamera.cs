/*
 * Renders this camera into an oversized square temporary target and copies a centred width×height
 * area into a new Texture2D, tile by tile over several frames. LaunchScreenShot activates the
 * object and starts _ScreenShot. That coroutine copies the source camera's position, size and
 * mask, renders once, reads the tiles, then deactivates the object and passes the texture to
 * onFinish.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Room
{
    [RequireComponent(typeof(Camera))]
    public class ScreenShotCamera : MonoBehaviour
    {        
        public Camera sourceCamera;

        public void LaunchScreenShot(
                int width
            ,   int height
            ,   int split_x
            ,   int split_y
            ,   TextureFormat textureFormat
            ,   Action<Texture2D> onFinish
            )
        {
            gameObject.SetActive(true);
            StartCoroutine(_ScreenShot(
                    width
                ,   height
                ,   split_x
                ,   split_y
                ,   textureFormat
                ,   onFinish
            ));
        }

        IEnumerator _ScreenShot(
                int width
            ,   int height
            ,   int split_x
            ,   int split_y
            ,   TextureFormat textureFormat
            ,   Action<Texture2D> onFinish
            )
        {
            Camera _camera = GetComponent<Camera>();
            Texture2D _Tex = new Texture2D(width, height, textureFormat, false);            
                        
            int rt_size = 2048;
            int max = Mathf.Max( width, height);
            // Finds the smallest power of two that is at least max when max is 2 or more. For
            // example, 1000 gives 512 in the loop and 1024 after doubling. With a max of 1 or
            // less, the loop never runs and the size is 4096.
            for (int i = 1; i < max; i*= 2)
            {
                rt_size = i;
            }

            rt_size *= 2;            
            // The orthographic view is enlarged by this ratio (1024 / 1000 = 1.024 in that
            // example) for the render, then restored.
            float rt_scale = (float)rt_size / (float) max;

            // 보여지는 바를 동일하게 맞춰주기위해 복사
            if ( sourceCamera != null)
            {    
                _camera.transform.localPosition = sourceCamera.transform.localPosition;
                _camera.orthographicSize = sourceCamera.orthographicSize;
                _camera.cullingMask = sourceCamera.cullingMask;
            }
            float srcOrthographicSize = _camera.orthographicSize;
            _camera.orthographicSize *= rt_scale;

            // 준비
            RenderTexture currentRt = RenderTexture.active;
            RenderTexture rt = RenderTexture.GetTemporary( rt_size, rt_size );
            RenderTexture.active = rt;

            yield return null;
            yield return null;

            // 촬영 및 변환
            _camera.targetTexture = rt;
            _camera.Render();            
            _camera.targetTexture = null;
            
            // 베이스 원복
            _camera.orthographicSize = srcOrthographicSize;
            RenderTexture.active = currentRt;


            // Centres the crop in the target; for example, a 1000×600 shot in a 1024 target gives
            // offsets 12 and 212.
            int offset_x = (rt_size - width) / 2;
            int offset_y = (rt_size - height) / 2;

            Rect rect = new Rect();
            // Integer division, so split_x and split_y must be positive. With width 1000 split 3
            // ways, each tile is 333 wide and one pixel column is not read.
            rect.width = width / split_x;
            rect.height = height / split_y;

            for (int y = 0; y < split_y; y++)
            {
                for (int x = 0; x < split_x; x++)
                {
                    int xx = (int)(x * rect.width);
                    int yy = (int)(y * rect.height);
                    rect.x = (int)(offset_x + xx);
                    rect.y = (int)(offset_y + yy);
                    
                    RenderTexture.active = rt;
                    // On Metal the destination row is mirrored, so tile y is written at row
                    // split_y − y − 1.
                    if ( SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.Metal)
                    {
                        // metal 버그, y값만 reverse
                        int yR = (int)((split_y - y - 1) * rect.height);
                        _Tex.ReadPixels(rect, xx, yR);
                    }
                    else
                    {
                        _Tex.ReadPixels(rect, xx, yy);                        
                    }                    
                    RenderTexture.active = currentRt;

                    // One tile is read per frame, with the previous active target restored between
                    // reads.
                    yield return null;
                }
            }

            _Tex.Apply();
            RenderTexture.active = currentRt;
            RenderTexture.ReleaseTemporary(rt);

            // No yield follows, so onFinish still runs in this step after deactivation. It is
            // called without a null check.
            gameObject.SetActive(false);
            onFinish(_Tex);
        }
    }
}
