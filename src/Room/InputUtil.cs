/*
 * Thin static wrappers over Unity's touch input that read the current frame's touches and return
 * fallback values, rather than failing, when a touch index or finger is absent.
 */
using UnityEngine;

namespace Room {
 public static class InputUtil {

  public static int TouchCount {
   get {
    return Input.touchCount;
   }
  }

  public static float Distance {
   get {
    float distance = 0f;
    if ( 2 <= Input.touchCount ) {
     distance = Vector2.Distance( Input.GetTouch( 0 ).position, Input.GetTouch( 1 ).position );
    }
    return distance;
   }
  }

  /// <summary>
  /// Returns (-1, -1) when index i is at or past the current touch count.
  /// </summary>
  public static Vector2 GetPosition( int i ) {
   Vector2 position = -Vector2.one;
   if ( i < Input.touchCount ) {
    position = Input.GetTouch( i ).position;
   }
   return position;
  }

  public static bool GetTouchFromFingerId( int fingerId, out Touch touch ) {
   bool isGet = false;
   touch = new Touch();
   foreach ( Touch t in Input.touches ) {
    if ( t.fingerId == fingerId ) {
     isGet = true;
     touch = t;
     break;
    }
   }
   return isGet;
  }
 }
}
